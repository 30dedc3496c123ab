/*
 * Backs a panel's configuration screen. The panel's channels hold devices, and some devices hold
 * one further level of subline devices. Users can add, delete, copy, paste, reorder, retype and
 * drag devices. After an edit, the command reruns some of the following: CalcCountAddress (the
 * address total that gates adding and pasting), RecalculateDevicesOnPanel (per-type device
 * counts), Calc (cumulative length, resistance, current, short-circuit current and voltage) and
 * UpdateNumeric (1-based positions the move commands rely on). Calc handles ring panels through
 * the first channel plus the panel's own cable, and handles line panels per channel before summing
 * them. Calc then validates totals against limits and rebuilds the per-cable length sums.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Input;
using Calculator.Common;
using Calculator.Common.Enums;
using Calculator.Common.Helpers;
using Calculator.Common.Items;
using Calculator.Models;
using Calculator.Models.Base;
using Calculator.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eremex.AvaloniaUI.Controls;
using Eremex.AvaloniaUI.Controls.DataGrid;
using Eremex.AvaloniaUI.Controls.Editors;
using Eremex.AvaloniaUI.Controls.TreeList;
using static Calculator.Common.Enums.ELineName;
using EDeviceType = Calculator.Common.Enums.EDeviceType;

namespace Calculator.ViewModels
{
	internal sealed partial class PanelConfigurationViewModel : ViewModelBase, INotifyDataErrorInfo
	{
		/// <summary>
		/// Requires the panel to have at least one channel, because First() and Channels[0] throw
		/// on an empty list. Assigning SelectedElement runs OnSelectedElementChanging, which sets
		/// SelectedViewElement, which in turn sets Devices to the first channel's children.
		/// UpdateNumeric can therefore number that list at the end. The per-type tables start
		/// empty, so CalcUsedDevicesInPanel fills them by counting instead of resetting them first.
		/// </summary>
		internal PanelConfigurationViewModel(Panel panel, ObservableCollection<Cable> cables)
		{
			Name = panel.Name;
			Panel = panel;
			Cables = cables;
			SelectedElement = Panel.Channels.First();
			SelectedViewElement = Panel.Channels.First();
			Line1Name = Panel.Channels[0].NameString;
			// Ring panels label the channel-1 usage table with an extra ring suffix. Line panels
			// use the plain channel name.
			Line1UsedDevicesTableName = Panel.IsLoop
				? $"{Panel.Channels[0].NameString} ({Assets.Languages.ResManager.RingLineNameAddition})"
				: Panel.Channels[0].NameString;
			if (Panel.Channels.Count > 1)
			{
				Line2Name = Panel.Channels.Count > 1 ? Panel.Channels[1].NameString : string.Empty;
			}

			// These three commands read SelectedElements in CanExecute and have no generated
			// notifier for it. Changes to the collection's items must therefore refresh them here.
			SelectedElements.CollectionChanged += SelectedElements_OnCollectionChanged;
			CalcCountAddress();
			CalcUsedDevicesInPanel();
			Calc();
			UpdateNumeric();
		}

		public ObservableCollection<Cable> Cables { get; }

		private void SelectedElements_OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			EditUsedAddressesCountCommand.NotifyCanExecuteChanged();
			ChangeDeviceTypeCommand.NotifyCanExecuteChanged();
			CopyDevicesCommand.NotifyCanExecuteChanged();
		}

		/// <summary>
		/// The limit properties are instance copies that Validate compares against. CanAddDevice
		/// and CanPasteDevice read the device limit from ValidationParameterLimits directly.
		/// </summary>
		[ObservableProperty] private string line1UsedDevicesTableName;
		[ObservableProperty] private double limitI = ValidationParameterLimits.LimitI;
		[ObservableProperty] private double limitR = ValidationParameterLimits.LimitR;
		[ObservableProperty] private double limitV = ValidationParameterLimits.LimitV;
		[ObservableProperty] private int limitDevices = ValidationParameterLimits.LimitDevices;
		[ObservableProperty] private double limitCableLength = ValidationParameterLimits.LimitLineCableLength;
		/// <summary>
		/// Holds the number of addresses used by devices at every depth, as recomputed by
		/// CalcCountAddress. Each change re-evaluates whether adding or pasting still fits under
		/// the limit.
		/// </summary>
		[ObservableProperty] [NotifyCanExecuteChangedFor(nameof(AddDeviceCommand), nameof(PasteDevicesCommand))]
		private int countAddress;

		/// <summary>
		/// Properties ending in 1 or 2 hold per-line results that Calc writes in line mode. Common
		/// properties hold the sum of both lines, or the ring result in loop mode. The KZ
		/// properties come from CalcShortCircuit.
		/// </summary>
		[ObservableProperty] private double lineI1;
		[ObservableProperty] private double lineI2;
		[ObservableProperty] private double lineIAlarm1;
		[ObservableProperty] private double lineIAlarm2;
		[ObservableProperty] private double lineIAlarmCommon;
		[ObservableProperty] private double lineICommon;
		[ObservableProperty] private double lineIKZ1;
		[ObservableProperty] private double lineIKZ2;
		[ObservableProperty] private double lineIKZAlarm1;
		[ObservableProperty] private double lineIKZAlarm2;
		[ObservableProperty] private double lineIKZAlarmCommon;
		[ObservableProperty] private double lineIKZCommon;
		[ObservableProperty] private double lineR1;
		[ObservableProperty] private double lineR2;
		[ObservableProperty] private double lineRCommon;
		[ObservableProperty] private string name;
		[ObservableProperty] private double voltage;
		[ObservableProperty] private double voltageLine1;
		[ObservableProperty] private double voltageLine2;
		[ObservableProperty] private double voltageAlarm;
		[ObservableProperty] private double voltageAlarmLine1;
		[ObservableProperty] private double voltageAlarmLine2;
		[ObservableProperty] private double lineCableLength1;
		[ObservableProperty] private double lineCableLength2;

		/// <summary>
		/// Stores references to the selected devices, not copies. Cloning happens at paste time, so
		/// each paste inserts fresh results of Clone.
		/// </summary>
		[RelayCommand(CanExecute = nameof(CanCopyDevice))]
		private void CopyDevices()
			=> CopiedDevices = SelectedElements.OfType<Device>().ToList();

		/// <summary>
		/// Copying needs a non-empty selection with no channel in it. The focused element must also
		/// not be a channel.
		/// </summary>
		private bool CanCopyDevice()
		{
			if (SelectedElements.Count > 0 && SelectedElement is not Channel)
			{
				return !SelectedElements.Any(item => item is Channel);
			}

			return false;
		}

		[RelayCommand(CanExecute = nameof(CanPasteDevice))]
		private void PasteDevices()
		{
			var deviceParent = GetParentForAddingDevices();
			// A device chosen as the paste parent is itself on a channel, so copied devices would
			// land one level down. A copied device that has children cannot sit at that depth, so
			// the whole batch goes to the channel instead.
			if (CopiedDevices.Any(static item => item.Children.Count > 0) && deviceParent is Device)
			{
				deviceParent = GetCurrentChannel();
			}

			foreach (var copiedDevice in CopiedDevices)
			{
				deviceParent?.Children.Add(copiedDevice.Clone(deviceParent));
			}

			Calc();
			RecalculateDevicesOnPanel();
			CalcCountAddress();
			UpdateNumeric();
		}

		/// <summary>
		/// Pasting is allowed only if the free addresses cover the copied ones. For example, with a
		/// limit of 10 and 7 addresses used, copies needing 3 addresses are allowed and copies
		/// needing 4 are not.
		/// </summary>
		private bool CanPasteDevice()
			=> SelectedElement != null && ValidationParameterLimits.LimitDevices - CountAddress >= CalcCopiedDevicesAddresses() && CopiedDevices.Count > 0;

		/// <summary>
		/// Counts each copied device's addresses plus those of its direct children only. For
		/// example, a 2-address device with two 1-address children gives 4.
		/// </summary>
		private int CalcCopiedDevicesAddresses()
		{
			var allCopiedAddresses = 0;
			foreach (var device in CopiedDevices)
			{
				allCopiedAddresses += device.AddressesUsed;
				if (device.HasChildren)
				{
					allCopiedAddresses += device.Children.Sum(static childrenDevice => childrenDevice.AddressesUsed);
				}
			}

			return allCopiedAddresses;
		}

		/// <summary>
		/// Every command whose CanExecute depends on the focused element is re-evaluated when it
		/// changes.
		/// </summary>
		[ObservableProperty] [NotifyCanExecuteChangedFor(nameof(DeleteDeviceCommand))] [NotifyCanExecuteChangedFor(nameof(UpDeviceCommand))] [NotifyCanExecuteChangedFor(nameof(DownDeviceCommand))] [NotifyCanExecuteChangedFor(nameof(ChangeDeviceTypeCommand))] [NotifyCanExecuteChangedFor(nameof(CopyDevicesCommand))] [NotifyCanExecuteChangedFor(nameof(PasteDevicesCommand))]
		private PanelChild selectedElement;

		[ObservableProperty] [NotifyPropertyChangedFor(nameof(Devices))]
		private PanelChild? selectedViewElement;

		public Panel Panel { get; }

		[RelayCommand(CanExecute = nameof(CanAddDevice))]
		private async Task AddDevice()
		{
			// The parent is resolved before the dialog opens. The dialog receives the current
			// address count and the cable list, and the counts are recomputed only if it reports
			// success.
			var parentForAddDevice = GetParentForAddingDevices();
			var currentChannel = GetCurrentChannel();
			var addDeviceWindow = new AddDeviceWindow
			{
				DataContext = new AddDeviceWindowViewModel(parentForAddDevice, CountAddress, currentChannel as Channel, Cables)
			};

			var result = await ActionManager.ExecuteAndResult<AddDeviceWindow>(EActionManager.WindowDialog, addDeviceWindow);
			if (!result)
				return;

			CalcCountAddress();
			RecalculateDevicesOnPanel();
			Calc();
			UpdateNumeric();
		}

		/// <summary>
		/// Resolves the channel that the selection belongs to. No selection gives the first
		/// channel, and a non-device gives itself. A device climbs one or two SublineRootElement
		/// steps, matching the two-level depth of channel, device, then subline child.
		/// </summary>
		private PanelChild? GetCurrentChannel()
		{
			if (SelectedElement == null)
			{
				return Panel.Channels.FirstOrDefault();
			}

			if (SelectedElement is not Device device)
			{
				return SelectedElement;
			}

			return device.SublineRootElement is Device parentDevice
				? parentDevice.SublineRootElement
				: device.SublineRootElement;
		}

		/// <summary>
		/// Case order matters. A channel receives new devices directly. A device on a channel that
		/// can hold children becomes the parent. A subline child hands over its parent device, so
		/// new devices become its siblings. A childless device on a channel hands over that
		/// channel.
		/// </summary>
		private PanelChild? GetParentForAddingDevices()
		{
			return SelectedElement switch
			{
				Channel => SelectedElement,
				Device { DeviceItem.HasChildren: true, SublineRootElement: Channel } => SelectedElement,
				Device { SublineRootElement: Device { SublineRootElement: Channel } } => (SelectedElement as Device)?
					.SublineRootElement,
				Device { DeviceItem.HasChildren: false, SublineRootElement: Channel } => (SelectedElement as Device)?.SublineRootElement,
				_ => GetCurrentChannel()
			};
		}

		private bool CanAddDevice() => CountAddress < ValidationParameterLimits.LimitDevices;

		[RelayCommand(CanExecute = nameof(CanDeleteDevice))]
		private void DeleteDevice()
		{
			// Asks for Yes/No confirmation, with Yes as the default button. Any answer other than
			// Yes leaves the tree unchanged.
			if (MxMessageBox.Show(null, "Вы действительно хотите удалить выбранные устройства?", "Удалить", MessageBoxButtons.YesNo,
				    MessageBoxIcon.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
			{
				return;
			}

			// Iterates a snapshot, so the loop cannot fail if SelectedElements changes while
			// devices are removed. Channels in the selection are skipped. Removing a device also
			// takes its subline children with it.
			foreach (var selectedElement in SelectedElements.ToList())
			{
				if (selectedElement is not Device currentDevice) continue;
				currentDevice.SublineRootElement.Children.Remove(currentDevice);
			}

			CalcCountAddress();
			RecalculateDevicesOnPanel();
			Calc();
			UpdateNumeric();
		}

		private bool CanDeleteDevice() => SelectedViewElement != null && SelectedElement is Device;

		[RelayCommand]
		private async Task EditCable()
		{
			// The dialog works on the panel and its current channel. Afterwards, Name is re-read
			// from the panel and only Calc reruns; address counts and type tables are left as they
			// are.
			var cableChangeParametersWindow = new ChangeCableParametersWindow
			{
				DataContext = new CableChangeParametersWindowViewModel(Panel, Cables, GetCurrentChannel())
			};

			var result = await ActionManager.ExecuteAndResult<ChangeCableParametersWindow>(EActionManager.WindowDialog, cableChangeParametersWindow);
			if (!result) return;
			Name = Panel.Name;
			Calc();
		}

		[RelayCommand(CanExecute = nameof(CanEditAddressesUsed))]
		private async Task EditUsedAddressesCount()
		{
			// Only devices whose type supports more than one address are passed to the dialog.
			// CanEditAddressesUsed enables the command only when at least one such device is
			// selected.
			var selectedDevices = SelectedElements.OfType<Device>()
				.Where(static device => device.DeviceItem.CountAddress > 1)
				.ToList();

			if (!await ActionManager.ExecuteAndResult<ChangeUsedAddressesCountWindow>(EActionManager.WindowDialog, new ChangeUsedAddressesCountWindow
			    {
				    DataContext = new ChangeUsedAddressesCountWindowViewModel(selectedDevices, CountAddress)
			    }))
			{
				return;
			}

			CalcCountAddress();
			Calc();
		}

		private bool CanEditAddressesUsed() => SelectedElements.OfType<Device>().Any(static device => device.DeviceItem.CountAddress > 1);

		[RelayCommand]
		private void CellValueChanged()
		{
			Calc();
		}

		[RelayCommand(CanExecute = nameof(CanUpDevice))]
		private void UpDevice()
		{
			// Devices is the same collection instance as the viewed element's Children, so Move
			// reorders the model itself. For example, with three devices and the selection at
			// index 2, Up moves it to index 1 and UpdateNumeric sets its AlternationCount to 2.
			var currentAlternation = Devices.IndexOf(SelectedElement as Device);
			Devices.Move(currentAlternation, currentAlternation - 1);
			UpdateNumeric();
			Calc();

			// CanExecute reads AlternationCount, so both commands are refreshed only after
			// UpdateNumeric has renumbered the list.
			UpDeviceCommand.NotifyCanExecuteChanged();
			DownDeviceCommand.NotifyCanExecuteChanged();
		}

		/// <summary>
		/// AlternationCount is the 1-based position from UpdateNumeric, so a value of 1 means the
		/// device is already first.
		/// </summary>
		private bool CanUpDevice() => SelectedElement is Device { AlternationCount: > 1 };

		[RelayCommand(CanExecute = nameof(CanDownDevice))]
		private void DownDevice()
		{
			var currentAlternation = Devices.IndexOf(SelectedElement as Device);
			Devices.Move(currentAlternation, currentAlternation + 1);
			UpdateNumeric();
			Calc();
			UpDeviceCommand.NotifyCanExecuteChanged();
			DownDeviceCommand.NotifyCanExecuteChanged();
		}

		/// <summary>
		/// A value equal to Devices.Count means the device is last. Positions go stale if the list
		/// changes without UpdateNumeric running.
		/// </summary>
		private bool CanDownDevice() => SelectedElement is Device currentDevice && currentDevice.AlternationCount < Devices.Count;

		[RelayCommand(CanExecute = nameof(CanChangeDeviceType))]
		private async Task ChangeDeviceType()
		{
			// Every selected device is passed to the dialog together with the address total, so it
			// can check a type change against the remaining room. Channels never reach here
			// because CanChangeDeviceType excludes them.
			var selectedDevices = SelectedElements.OfType<Device>().ToList();
			var changeDeviceWindow = new ChangeDeviceWindow
			{
				DataContext = new ChangeDeviceWindowViewModel(selectedDevices, CountAddress)
			};

			if (!await ActionManager.ExecuteAndResult<ChangeDeviceWindow>(EActionManager.WindowDialog, changeDeviceWindow))
				return;

			CalcCountAddress();
			RecalculateDevicesOnPanel();
			Calc();
		}

		private bool CanChangeDeviceType()
		{
			if (SelectedElements.Count > 0)
			{
				return !SelectedElements.Any(item => item is Channel);
			}

			return false;
		}

		[RelayCommand]
		private void GridCellValueChanged(DataGridCellEventArgsBase e)
		{
			// Only edits to the LineLength and Cable columns trigger a recalculation. Other grid
			// edits do not change the electrical results.
			if (e.Column.FieldName is "LineLength" or "Cable")
			{
				Calc();
			}
		}

		[RelayCommand]
		private void EditorValueChanged(EditorValueChangedEventArgs e)
		{
			Calc();
		}

		[RelayCommand]
		private void OnStartDrag(TreeListStartDragEventArgs e)
		{
			// Only device nodes can be dragged. A drag containing no device is cancelled. With
			// several devices, only the first is remembered and moved.
			var draggedDevices = e.Nodes.Where(item => item.Content is Device)
				.Select(item => item.Content as Device).ToList();

			if (!draggedDevices.Any())
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			dragItem = draggedDevices.First();
		}

		/// <summary>
		/// Set when a drag starts and read by OnDragOver and OnDrop. It is not cleared after a
		/// drop.
		/// </summary>
		private Device? dragItem;

		[RelayCommand]
		private void OnDrop(TreeListDragEventArgs e)
		{
			var target = e.TargetNode?.Content as PanelChild;
			if (target != null && CanDrop(target, dragItem))
			{
				Drop(target, dragItem);
			}

			// Runs even when the drop was refused. Drop itself also recounts when it does run.
			RecalculateDevicesOnPanel();
		}

		[RelayCommand]
		private void OnDragOver(TreeListDragEventArgs e)
		{
			var target = e.TargetNode?.Content as PanelChild;
			if (target == null)
			{
				e.Effects = DragDropEffects.None;
			}
			else
			{
				e.Effects = CanDrop(target, dragItem) ? DragDropEffects.Move : DragDropEffects.None;
			}
		}

		[RelayCommand]
		private void OnCompleteDragDrop(TreeListCompleteDragDropEventArgs e)
		{
			// Drop in OnDrop has already moved the device in the model, so the tree's built-in
			// move is suppressed.
			e.Handled = true; // отменяем стандартную вставку
		}

		/// <summary>
		/// A device that has children can only be dropped on a device that sits directly on a
		/// channel. Drop then places it beside that device on the channel, keeping the tree at two
		/// levels.
		/// </summary>
		private static bool CanDrop(PanelChild target, PanelChild? dragItem)
		{
			//Перетаскивать можно только на каналы и устройства.
			switch (target)
			{
				case Channel:
					return true;
				case Device device:
					if (dragItem == null)
						return false;

					//Если имеет дочерние элементы и перетаскивается НЕ на канал, то вернуть false т.к нельзя перенести на под линию.
					if (dragItem.Children.Any() && device.SublineRootElement is not Channel)
						return false;

					//Нельзя в самого себя перетащить.
					return dragItem != target;
				default:
					return false;
			}
		}

		/// <summary>
		/// Totals accumulate in tree order and are rounded after every addition: lengths and
		/// currents to 2 decimals, resistance to 3. Validate and CalcLine must run last because
		/// they read the values written here.
		/// </summary>
		internal void Calc()
		{
			if (Panel.IsLoop)
			{
				// In ring mode only the first channel is walked, and the panel's own cable length
				// and resistance are added for the return run. Of the per-line properties, only
				// LineCableLength1 is written, with the whole ring length.
				CalcChannelLine(Panel);
				LineRCommon = Math.Round(CalcChannelRRing(Panel), 3);
				(var consumption, var consumptionAlarm) = CalcChannelILine1(Panel);
				LineICommon = Math.Round(consumption, 2);
				LineIAlarmCommon = Math.Round(consumptionAlarm, 2);
				LineIKZCommon = Math.Round(CalcShortCircuit.CalcIShortCircuitRing(Panel), 2);
				LineIKZAlarmCommon = Math.Round(CalcShortCircuit.CalcIShortCircuitAlarmRing(Panel), 2);
				var outVoltage = 0d;
				var outVoltageAlarm = 0d;
				// The ring voltage calculation receives the rounded common currents just computed,
				// so those must be set first.
				CalcVoltage.CalcVoltageRing(Panel, ref outVoltage, ref outVoltageAlarm, LineICommon, LineIAlarmCommon);
				Voltage = Math.Round(outVoltage, 2);
				VoltageAlarm = Math.Round(outVoltageAlarm, 2);
				LineCableLength1 = Math.Round(Panel.TotalLength, 2);
			}
			else
			{
				foreach (var channel in Panel.Channels)
				{
					var totalLine = 0d;
					var totalR = 0d;

					foreach (var device in channel.Children)
					{
						// Each device's TotalLength is the distance from the panel to it. Devices
						// of 10 m and 5 m get 10 and 15. Subline lengths branch off their parent's
						// TotalLength and are not added to the channel's running length.
						device.TotalLength = totalLine = Math.Round(totalLine + device.LineLength, 2);
						// Resistance does accumulate through subline children. A device's
						// FullLineResistance is therefore set only after its own subtree has been
						// added.
						totalR = Math.Round(totalR + device.TotalResistance + device.DeviceItem.ResistanceFaultProtection, 3);
						if (device.Children.Any())
						{
							CalcChildrenLengthLine1(device);
							CalcChildrenRLine1(device, ref totalR);
						}

						device.FullLineResistance = totalR;
					}

					var totalConsumption = 0d;
					var totalConsumptionA = 0d;

					foreach (var device in channel.Children)
					{
						// Consumption accumulates the same way. Each device's stored value
						// includes all devices before it on the channel and its own subline
						// children.
						totalConsumption = Math.Round(totalConsumption + device.DeviceItemNormalConsumption, 2);
						totalConsumptionA = Math.Round(totalConsumptionA + device.DeviceItemConsumptionAlarm, 2);

						if (device.Children.Any())
						{
							CalcChildrenILine(device, ref totalConsumption, ref totalConsumptionA);
						}

						device.Consumption = totalConsumption;
						device.ConsumptionAlarm = totalConsumptionA;
					}

					var resultShortCircuit = 0d;
					var resultShortCircuitAlarm = 0d;
					CalcShortCircuit.CalcIShortCircuitLine(channel, ref resultShortCircuit, false);
					CalcShortCircuit.CalcIShortCircuitAlarmLine(channel, ref resultShortCircuitAlarm, false);
					var resultVoltage = 0d;
					var resultVoltageAlarm = 0d;
					CalcVoltage.CalcVoltageLine(channel, ref resultVoltage, ref resultVoltageAlarm, totalConsumption, totalConsumptionA);
					//Добавляем значения для обоих линий.
					switch (channel.Name)
					{
						case Line1:
							LineI1 = Math.Round(totalConsumption, 2);
							LineIAlarm1 = Math.Round(totalConsumptionA, 2);
							LineIKZ1 = Math.Round(resultShortCircuit, 2);
							LineIKZAlarm1 = Math.Round(resultShortCircuitAlarm, 2);
							LineR1 = Math.Round(totalR, 3);
							VoltageLine1 = Math.Round(resultVoltage, 2);
							VoltageAlarmLine1 = Math.Round(resultVoltageAlarm, 2);
							LineCableLength1 = Math.Round(totalLine, 2);
							break;
						case Line2:
							LineI2 = Math.Round(totalConsumption, 2);
							LineIAlarm2 = Math.Round(totalConsumptionA, 2);
							LineIKZ2 = Math.Round(resultShortCircuit, 2);
							LineIKZAlarm2 = Math.Round(resultShortCircuitAlarm, 2);
							LineR2 = Math.Round(totalR, 3);
							VoltageLine2 = Math.Round(resultVoltage, 2);
							VoltageAlarmLine2 = Math.Round(resultVoltageAlarm, 2);
							LineCableLength2 = Math.Round(totalLine, 2);
							break;
						default:
							throw new ArgumentOutOfRangeException();
						case LineRing:
							break;
					}
				}

				// The common values are the sums of both lines, and Voltage is VoltageLine1 plus
				// VoltageLine2. A missing second channel leaves its properties at their earlier
				// values, which are zero unless set before.
				LineIKZCommon = Math.Round(LineIKZ1 + LineIKZ2, 2);
				LineIKZAlarmCommon = Math.Round(LineIKZAlarm1 + LineIKZAlarm2, 2);
				LineICommon = Math.Round(LineI1 + LineI2, 2);
				LineIAlarmCommon = Math.Round(LineIAlarm1 + LineIAlarm2, 2);
				LineRCommon = Math.Round(LineR1 + LineR2, 3);
				Voltage = Math.Round(VoltageLine1 + VoltageLine2, 2);
				VoltageAlarm = Math.Round(VoltageAlarmLine1 + VoltageAlarmLine2, 2);
			}

			Validate();
			CalcLine();
		}

		/// <summary>
		/// The total is rebuilt from zero by walking every device at every depth on every channel.
		/// </summary>
		private void CalcCountAddress()
		{
			CountAddress = 0;
			foreach (var device in Panel.Channels.SelectMany(static channel => channel.Children))
			{
				CountAddress += device.AddressesUsed;
				if (device.Children.Any())
				{
					CalcChildrenCountAddress(device);
				}
			}
		}

		private void CalcChildrenCountAddress(PanelChild device)
		{
			foreach (var childrenDevice in device.Children)
			{
				CountAddress += childrenDevice.AddressesUsed;
				if (childrenDevice.Children.Any())
				{
					CalcChildrenCountAddress(childrenDevice);
				}
			}
		}

		/// <summary>
		/// Расчет длины кабеля.
		/// Суммируется длина линии всего канала и устройств, так-же считается общая длина
		/// </summary>
		/// <param name="panel">Панель для расчета.</param>
		private static void CalcChannelLine(Panel panel)
		{
			// Only the first channel is walked, because a ring is computed as one line. The
			// panel's TotalLength adds the panel's own cable length to the last device's
			// cumulative length.
			var totalLine = 0d;
			foreach (var device in panel.Channels.First().Children)
			{
				device.TotalLength = totalLine = Math.Round(totalLine + device.LineLength, 2);
				if (device.Children.Any())
				{
					CalcChildrenLengthLine1(device);
				}
			}

			panel.TotalLength = Math.Round(totalLine + panel.LineLength, 2);
		}

		private static double CalcChannelRRing(Panel panel)
		{
			var totalR = 0d;
			foreach (var device in panel.Channels.First().Children)
			{
				totalR = Math.Round(totalR + device.TotalResistance + device.DeviceItem.ResistanceFaultProtection, 3);
				if (device.Children.Any())
				{
					CalcChildrenRLine1(device, ref totalR);
				}

				device.FullLineResistance = totalR;
			}

			// The panel's own resistance is added after all devices, closing the ring.
			totalR = Math.Round(totalR + panel.TotalResistance, 3);
			return totalR;
		}

		private static (double totalConsumption, double totalConsumptionAlarm) CalcChannelILine1(Panel panel)
		{
			var totalConsumption = 0d;
			var totalConsumptionA = 0d;

			foreach (var device in panel.Channels.First().Children)
			{
				totalConsumption = Math.Round(totalConsumption + device.DeviceItemNormalConsumption, 2);
				totalConsumptionA = Math.Round(totalConsumptionA + device.DeviceItemConsumptionAlarm, 2);

				if (device.Children.Any())
				{
					CalcChildrenILine(device, ref totalConsumption, ref totalConsumptionA);
				}

				device.Consumption = totalConsumption;
				device.ConsumptionAlarm = totalConsumptionA;
			}

			return (totalConsumption, totalConsumptionA);
		}

		/// <summary>
		/// Расчет длины линии для дочерних элементов.
		/// </summary>
		/// <param name="device">Устройство для расчета.</param>
		private static void CalcChildrenLengthLine1(Device device)
		{
			// Children start from their parent's cumulative length, so lengths branch instead of
			// chaining across siblings of the parent. For example, a parent at 20 m with children
			// of 3 m and 4 m gives 23 and 27.
			var totalLine = device.TotalLength;
			foreach (var childrenDevice in device.Children)
			{
				childrenDevice.TotalLength = totalLine = Math.Round(totalLine + childrenDevice.LineLength, 2);
				if (childrenDevice.Children.Any())
				{
					CalcChildrenLengthLine1(childrenDevice);
				}
			}
		}

		/// <summary>
		/// Расчет полного сопротивления для дочерних элементов.
		/// </summary>
		/// <param name="device">Элемент для расчета.</param>
		/// <param name="totalR">Полное сопротивление предыдущих элементов.</param>
		private static void CalcChildrenRLine1(PanelChild device, ref double totalR)
		{
			foreach (var childrenDevice in device.Children)
			{
				// The running total is shared through ref, so resistance after a subtree carries
				// on to the parent's next sibling.
				totalR = Math.Round(totalR + childrenDevice.TotalResistance + childrenDevice.DeviceItem.ResistanceFaultProtection, 3);
				if (childrenDevice.Children.Any())
				{
					CalcChildrenRLine1(childrenDevice, ref totalR);
				}

				childrenDevice.FullLineResistance = totalR;
			}
		}

		/// <summary>
		/// Расчет потребления тока для дочерних элементов.
		/// </summary>
		/// <param name="device">Устройство для расчета.</param>
		/// <param name="totalConsumption">Полное потребление тока предыдущих элементов.</param>
		/// <param name="totalConsumptionA">Полное потребление тока в режиме тревоги предыдущих элементов.</param>
		private static void CalcChildrenILine(Device device, ref double totalConsumption, ref double totalConsumptionA)
		{
			foreach (var childrenDevice in device.Children)
			{
				totalConsumption = Math.Round(totalConsumption + childrenDevice.DeviceItemNormalConsumption, 2);
				totalConsumptionA = Math.Round(totalConsumptionA + childrenDevice.DeviceItemConsumptionAlarm, 2);

				if (childrenDevice.Children.Any())
				{
					CalcChildrenILine(childrenDevice, ref totalConsumption, ref totalConsumptionA);
				}

				childrenDevice.Consumption = Math.Round(totalConsumption, 2);
				childrenDevice.ConsumptionAlarm = Math.Round(totalConsumptionA, 2);
			}

			// Also overwrites the parent device's consumption with the total after its subtree.
			// The callers then assign that same value again.
			device.Consumption = Math.Round(totalConsumption, 2);
			device.ConsumptionAlarm = Math.Round(totalConsumptionA, 2);
		}

		private void UpdateNumeric()
		{
			// Positions are 1-based and follow the current order of Devices, which the move
			// commands rely on.
			for (var i = 0; i < Devices.Count; i++)
			{
				Devices[i].AlternationCount = i + 1;
			}
		}

		private void CalcLine()
		{
			// Rebuilds the per-cable summary from scratch. In loop mode the panel's own cable
			// comes first, and a device with the same cable adds to that entry.
			LineInfos.Clear();

			if (Panel.IsLoop)
			{
				var lineInfo = new LineInfo
				{
					Cable = Panel.Cable,
					LineLength = Panel.LineLength,
				};
				LineInfos.Add(lineInfo);
			}

			foreach (var channel in Panel.Channels)
			{
				CalcDevice(channel);
			}
		}

		/// <summary>
		/// Every name other than Line2, including the ring, maps to channel 1.
		/// </summary>
		private static int GetChannelNumber(ELineName channelName)
			=> channelName != Line2 ? 1 : 2;

		private void CalcDevice(PanelChild parent)
		{
			foreach (var device in parent.Children)
			{
				// Cables are matched with ==. Each distinct cable gets one entry summing
				// LineLength over devices at every depth. For example, a panel cable X of 50 m
				// plus devices on X of 10 m and on Y of 5 m gives X 60 and Y 5.
				var lineInfo = LineInfos.FirstOrDefault(item => item.Cable == device.Cable);

				if (lineInfo == null)
				{
					lineInfo = new LineInfo
					{
						Cable = device.Cable
					};
					LineInfos.Add(lineInfo);
				}

				lineInfo.LineLength = Math.Round(lineInfo.LineLength + device.LineLength, 2);

				if (device.Children.Any())
					CalcDevice(device);
			}
		}

		private void CalcUsedDevicesInPanel()
		{
			foreach (var channel in Panel.Channels)
			{
				var channelNumber = GetChannelNumber(channel.Name);
				CalcDevicesWithChildren(channel.Children, channelNumber);
			}
		}

		private void RecalculateDevicesOnPanel()
		{
			// Counts are zeroed instead of the tables being cleared, so existing row objects keep
			// their place in the bound collections. Rows still at zero after the recount are
			// removed. In loop mode, only the channel-1 table is reset and cleaned.
			foreach (var record in DeviceCountInfosChannel1)
			{
				record.Amount = 0;
			}

			if (!Panel.IsLoop)
			{
				foreach (var record in DeviceCountInfosChannel2)
				{
					record.Amount = 0;
				}

				foreach (var record in DeviceCountInfosCommon)
				{
					record.Amount = 0;
				}
			}

			foreach (var channel in Panel.Channels)
			{
				CalcDevicesWithChildren(channel.Children, GetChannelNumber(channel.Name));
			}

			CleanEmptyDeviceCountInfos(DeviceCountInfosChannel1);

			if (Panel.IsLoop)
				return;

			CleanEmptyDeviceCountInfos(DeviceCountInfosChannel2);
			CleanEmptyDeviceCountInfos(DeviceCountInfosCommon);
		}

		private static void CleanEmptyDeviceCountInfos(ICollection<DeviceCountInfo> deviceCountInfo)
		{
			// Empty rows are collected into a separate list first, because removing from the
			// collection while the Where query enumerates it would fail.
			var emptyInfoRecords = new List<DeviceCountInfo>();
			emptyInfoRecords.AddRange(deviceCountInfo.Where(static deviceInfo => deviceInfo.Amount == 0));

			foreach (var emptyRecord in emptyInfoRecords)
			{
				deviceCountInfo.Remove(emptyRecord);
			}
		}

		private void CalcDevicesWithChildren(ObservableCollection<Device> devicesCollection, int channelNumber)
		{
			// Each device at every depth is counted once under its channel's number.
			foreach (var device in devicesCollection)
			{
				UpdateUsedDeviceTables(device.Name, channelNumber);

				if (device.Children.Any())
				{
					CalcDevicesWithChildren(device.Children, channelNumber);
				}
			}
		}

		private void UpdateUsedDeviceTables(EDeviceType deviceName, int channelNumber)
		{
			// Channel 2 devices go to the channel-2 table and all others to channel 1. The common
			// table collects both channels, but only in line mode.
			UpdateDeviceCountInfoTable(deviceName, channelNumber == 2 ? DeviceCountInfosChannel2 : DeviceCountInfosChannel1);

			if (!Panel.IsLoop)
			{
				UpdateDeviceCountInfoTable(deviceName, DeviceCountInfosCommon);
			}
		}

		private static void UpdateDeviceCountInfoTable(EDeviceType deviceName, ICollection<DeviceCountInfo> deviceCountInfo)
		{
			// Keeps one row per device type. The first device of a type adds a row with Amount 1,
			// and later ones increment it.
			var addedDevice = deviceCountInfo.FirstOrDefault(deviceRecord => deviceRecord.Type == deviceName);
			if (addedDevice == null)
			{
				deviceCountInfo.Add(new DeviceCountInfo
				{
					Type = deviceName,
					Amount = 1
				});
			}
			else
			{
				addedDevice.Amount += 1;
			}
		}

		/// <summary>
		/// A drop on a channel puts the dragged device at the top. A drop on a device that can hold
		/// children and sits on a channel makes a childless dragged device its last child. Any other
		/// device drop places it right after the target.
		/// </summary>
		private void Drop(PanelChild target, Device draggedDevice)
		{
			if (target is Channel targetChannel)
			{
				draggedDevice.SublineRootElement.Children.Remove(draggedDevice);
				targetChannel.Children.Insert(0, draggedDevice);
				// SublineRootElement is updated after the move, so later removals and
				// GetCurrentChannel see the new parent.
				draggedDevice.SublineRootElement = targetChannel;
			}
			else if (target is Device targetDevice)
			{
				// Only childless devices may become subline children, which keeps the tree at two
				// levels below a channel.
				if (!draggedDevice.Children.Any() && targetDevice.DeviceItem.HasChildren && targetDevice.SublineRootElement is Channel)
				{
					draggedDevice.SublineRootElement.Children.Remove(draggedDevice);
					target.Children.Add(draggedDevice);
					draggedDevice.SublineRootElement = target;
				}
				else
				{
					draggedDevice.SublineRootElement.Children.Remove(draggedDevice);
					// The index is taken after removal, so moving within one list still lands
					// right after the target. For example, in [A, B, C], dragging A onto C removes
					// A to give [B, C], finds C at 1, and inserts at 2, giving [B, C, A].
					targetDevice.SublineRootElement.Children.Insert(targetDevice.SublineRootElement.Children.IndexOf(targetDevice) + 1, draggedDevice);
					draggedDevice.SublineRootElement = targetDevice.SublineRootElement;
				}
			}

			RecalculateDevicesOnPanel();
			Calc();
			UpdateNumeric();
		}

		public bool HasErrors => propertyErrors.Any();
		public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

		private readonly Dictionary<string, List<string>> propertyErrors = new();

		/// <summary>
		/// Returns the stored list for the property, or null when it has no errors.
		/// </summary>
		public IEnumerable GetErrors(string? propertyName)
			=> propertyErrors.GetValueOrDefault(propertyName);

		private void RaiseErrorsChanged(string propertyName)
			=> ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));

		/// <summary>
		/// Only the common currents, resistance, voltages and the two cable lengths are checked.
		/// Each check uses a strict greater-than, so a value equal to its limit passes.
		/// </summary>
		private void Validate()
		{
			// Перед новой проверкой убедимся, что старые ошибки очищены
			ClearErrors("LineICommon");
			ClearErrors("LineIAlarmCommon");
			ClearErrors("LineIKZCommon");
			ClearErrors("LineIKZAlarmCommon");
			ClearErrors("LineRCommon");
			ClearErrors("Voltage");
			ClearErrors("VoltageAlarm");
			ClearErrors("LineCableLength1");
			ClearErrors("LineCableLength2");

			if (LineICommon > LimitI)
				AddError("LineICommon", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (LineIAlarmCommon > LimitI)
				AddError("LineIAlarmCommon", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (LineIKZCommon > LimitI)
				AddError("LineIKZCommon", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (LineIKZAlarmCommon > LimitI)
				AddError("LineIKZAlarmCommon", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (LineRCommon > LimitR)
				AddError("LineRCommon", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (Voltage > LimitV)
				AddError("Voltage", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (VoltageAlarm > LimitV)
				AddError("VoltageAlarm", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (LineCableLength1 > LimitCableLength)
				AddError("LineCableLength1", ValidationErrorTextLines.ErrorParameterTooHigh);
			if (LineCableLength2 > LimitCableLength)
				AddError("LineCableLength2", ValidationErrorTextLines.ErrorParameterTooHigh);
		}

		/// <summary>
		/// A message is added once per property, and ErrorsChanged is raised only when the message
		/// is actually new.
		/// </summary>
		private void AddError(string propertyName, string error)
		{
			if (!propertyErrors.ContainsKey(propertyName))
				propertyErrors[propertyName] = new List<string>();

			if (propertyErrors[propertyName].Contains(error)) return;

			propertyErrors[propertyName].Add(error);
			RaiseErrorsChanged(propertyName);
		}

		private void ClearErrors(string propertyName)
		{
			if (!propertyErrors.Remove(propertyName)) return;
			// оповещение только если ошибки действительно были удалены
			RaiseErrorsChanged(propertyName);
		}

		/// <summary>
		/// Devices is re-notified only when the collection instance is replaced. Changes to items
		/// go through the handler subscribed in the constructor.
		/// </summary>
		[ObservableProperty]
		[NotifyPropertyChangedFor(nameof(Devices))]
		private ObservableCollection<PanelChild> selectedElements = new();

		/// <summary>
		/// CopyDevices assigns a new list each time, which re-evaluates whether pasting fits.
		/// </summary>
		[ObservableProperty] [NotifyCanExecuteChangedFor(nameof(PasteDevicesCommand))]
		private List<Device> copiedDevices = new();

		/// <summary>
		/// Holds the same instance as SelectedViewElement's Children, assigned in
		/// OnSelectedViewElementChanged, so edits here edit the model.
		/// </summary>
		[ObservableProperty] private ObservableCollection<Device> devices = new();
		[ObservableProperty] private ObservableCollection<LineInfo> lineInfos = new();
		[ObservableProperty] private ObservableCollection<DeviceCountInfo> deviceCountInfosCommon = new();
		[ObservableProperty] private ObservableCollection<DeviceCountInfo> deviceCountInfosChannel1 = new();
		[ObservableProperty] private ObservableCollection<DeviceCountInfo> deviceCountInfosChannel2 = new();
		[ObservableProperty] private string line1Name = string.Empty;
		[ObservableProperty] private string line2Name = string.Empty;

		/// <summary>
		/// Runs before the new value is stored. A null selection keeps the current view. A channel
		/// views itself, and a device views its parent's children, so selecting a subline child
		/// shows its siblings under the parent device.
		/// </summary>
		partial void OnSelectedElementChanging(PanelChild? value)
		{
			if (value == null)
			{
				return;
			}

			SelectedViewElement = value switch
			{
				Channel channel => channel,
				Device { SublineRootElement: var rootElement } => rootElement,
				_ => null
			};
		}

		partial void OnSelectedViewElementChanged(PanelChild? value)
		{
			// With no viewed element, an empty detached list is shown. Renumbering follows, so the
			// move commands see correct positions for the new list.
			Devices = SelectedViewElement?.Children ?? new ObservableCollection<Device>();
			UpdateNumeric();
		}
	}
}
