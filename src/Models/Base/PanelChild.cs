using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Calculator.Common.Items;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;

namespace Calculator.Models.Base;

/// <summary>
/// Класс Ошибок
/// </summary>
public partial class PanelChild : ObservableObject, INotifyDataErrorInfo
{
    #region Fields

    [ObservableProperty]
    private ObservableCollection<Device> children = [];

    #endregion

    #region Properties

    /// <summary>
    /// Распознавательный код
    /// </summary>
    [JsonIgnore]
    public Guid Id { get; } = Guid.NewGuid();

    /// <summary>
    /// Наименование
    /// </summary>
    public virtual string NameString => string.Empty;

    public virtual bool HasChildren => false;

    public virtual bool ShowPanelSettings => false;

    /// <summary>
    /// True while any property has an entry. ClearErrors removes the whole entry, so no empty list
    /// is left behind.
    /// </summary>
    public bool HasErrors => this.PropertyErrors.Any();

    #endregion

    #region Events

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    #endregion

    #region Methods

    /// <summary>
    /// Returns null for a property without errors.
    /// </summary>
    public IEnumerable GetErrors(string propertyName) =>
        PropertyErrors.GetValueOrDefault(propertyName);

    private void RaiseErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        // A new dictionary each time, so a binding to PropertyErrors[...] reads the errors again.
        this.PropertyErrors = new(this.PropertyErrors);
        this.OnPropertyChanged(nameof(PropertyErrors));
    }

    /// <summary>
    /// A message already present is skipped and raises no events. Otherwise both ErrorsChanged and
    /// PropertyChanged fire so bindings read the errors again.
    /// </summary>
    protected void AddError(string propertyName, string error)
    {
        if (!this.PropertyErrors.ContainsKey(propertyName))
        {
            this.PropertyErrors[propertyName] = new List<string>();
        }

        if (this.PropertyErrors[propertyName].Contains(error))
        {
            return;
        }

        this.PropertyErrors[propertyName].Add(error);
        this.RaiseErrorsChanged(propertyName);
        this.OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// No events are raised if the property had no errors.
    /// </summary>
    protected void ClearErrors(string propertyName)
    {
        if (!this.PropertyErrors.Remove(propertyName))
        {
            return;
        }

        this.RaiseErrorsChanged(propertyName);
        this.OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Removes one message and keeps the property's others; an entry left empty goes. No events are
    /// raised if the message was not there.
    /// </summary>
    protected void RemoveError(string propertyName, string error)
    {
        if (!this.PropertyErrors.TryGetValue(propertyName, out var errors) || !errors.Remove(error))
        {
            return;
        }

        if (errors.Count == 0)
        {
            this.PropertyErrors.Remove(propertyName);
        }

        this.RaiseErrorsChanged(propertyName);
        this.OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Marks a branch's parent device under both NameString and "Name" when any of its children has
    /// errors. The check then continues with the parent, which marks its own root element if it
    /// is a device.
    /// </summary>
    protected void SetParentError()
    {
        if (this is not Device { SublineRootElement: { } parentDevice })
        {
            return;
        }

        // The children's mark is removed first, so it goes away once every child is valid again.
        // The parent's own mark stays.
        parentDevice.RemoveError(nameof(this.NameString), ValidationErrorTextLines.GeneralChildrenElementError);
        parentDevice.RemoveError("Name", ValidationErrorTextLines.GeneralChildrenElementError);

        if (parentDevice.Children.Any(children => children.HasErrors))
        {
            parentDevice.AddError(nameof(NameString), ValidationErrorTextLines.GeneralChildrenElementError);
            parentDevice.AddError("Name", ValidationErrorTextLines.GeneralChildrenElementError);
        }

        // A channel stops the walk at the check above.
        parentDevice.SetParentError();
    }

    #endregion

    /// <summary>
    /// Словарь групп по ошибкам; public, so that the views' cells can bind to it.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, List<string>> PropertyErrors { get; private set; } = [];
}
