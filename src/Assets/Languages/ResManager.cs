/*
 * User-interface text for the calculator. Every string is in Russian and comes back as a fixed
 * literal from a public static read-only property of one static class, with no culture switch,
 * lookup or caching. Several strings are composite-format patterns whose numbered placeholders are
 * filled by string.Format. Many carry units (м, Ом, мА, В) that must agree with the values shown
 * next to them. Each property is public, static, string-typed and parameterless, which is the
 * shape EnumHelper.LookupResource searches for by name, so renaming a property makes such a lookup
 * return its key instead of the text.
 */
namespace Calculator.Assets.Languages
{
    public static class ResManager
    {
        /// <summary>
        /// Confirm and cancel button captions ("OK" and "Cancel"), followed by Info, the word
        /// "Information".
        /// </summary>
        public static string Sure
        {
            get
            {
                return "Ок";
            }
        }

        public static string Cancel
        {
            get
            {
                return "Отмена";
            }
        }

        public static string Info
        {
            get
            {
                return "Информация";
            }
        }

        /// <summary>
        /// Header for the row-number column of a table.
        /// </summary>
        public static string Number
        {
            get
            {
                return "№П/П";
            }
        }

        /// <summary>
        /// File actions: File, Open, Save, Export, Save As (which already ends in an ellipsis) and
        /// Exit.
        /// </summary>
        public static string File
        {
            get
            {
                return "Файл";
            }
        }

        public static string Open
        {
            get
            {
                return "Открыть";
            }
        }

        public static string Save
        {
            get
            {
                return "Сохранить";
            }
        }

        public static string Export
        {
            get
            {
                return "Экспорт";
            }
        }

        public static string SaveAs
        {
            get
            {
                return "Сохранить как...";
            }
        }

        public static string Exit
        {
            get
            {
                return "Выход";
            }
        }

        /// <summary>
        /// Generic captions for Add, Remove and Name.
        /// </summary>
        public static string Add
        {
            get
            {
                return "Добавить";
            }
        }

        public static string Remove
        {
            get
            {
                return "Удалить";
            }
        }

        public static string Name
        {
            get
            {
                return "Название";
            }
        }

        /// <summary>
        /// Description of the central unit. ЦБ in this and later strings means the central unit, as
        /// AddPanelWindowHeader and AddPanelButtonToolTip spell out in full.
        /// </summary>
        public static string PanelDescription
        {
            get
            {
                return "Описание ЦБ";
            }
        }

        /// <summary>
        /// Singular and plural of "cable". CablesWindowTitle further down returns the same plural
        /// text as a separate property.
        /// </summary>
        public static string Cable
        {
            get
            {
                return "Кабель";
            }
        }

        public static string Cables
        {
            get
            {
                return "Кабели";
            }
        }

        /// <summary>
        /// Update reads "Refresh".
        /// </summary>
        public static string Update
        {
            get
            {
                return "Обновить";
            }
        }

        /// <summary>
        /// TypeCable reads "cable type".
        /// </summary>
        public static string TypeCable
        {
            get
            {
                return "Тип кабеля";
            }
        }

        /// <summary>
        /// Plural and singular of "device", then the word "quantity".
        /// </summary>
        public static string Devices
        {
            get
            {
                return "Устройства";
            }
        }

        public static string Device
        {
            get
            {
                return "Устройство";
            }
        }

        public static string Count
        {
            get
            {
                return "Количество";
            }
        }

        /// <summary>
        /// Cable length between neighbouring devices, in metres. TotalLengthCount is the overall
        /// cable length, and TotalLength further down is the cable length up to a device.
        /// </summary>
        public static string CableLength
        {
            get
            {
                return "Длина кабеля между устр-ми, м";
            }
        }

        public static string TotalLengthCount
        {
            get
            {
                return "Длина кабеля, м";
            }
        }

        /// <summary>
        /// Resistance labels: per metre in Ом/м, between neighbouring devices in Ом, and for the
        /// whole line in Ом.
        /// </summary>
        public static string Resistivity
        {
            get
            {
                return "Удельное R, Ом/м";
            }
        }

        public static string TotalResistance
        {
            get
            {
                return "Сопротивление кабеля между устр-ми, Ом";
            }
        }

        public static string FullLineResistance
        {
            get
            {
                return "Общее сопротивление в линии, Ом";
            }
        }

        public static string Type
        {
            get
            {
                return "Тип";
            }
        }

        /// <summary>
        /// Current labels in milliamperes: per device, in standby, in alarm, with a tripped ИКЗ,
        /// and the line total. The milliampere unit matches CalcVoltage, which divides its currents
        /// by 1000 before multiplying by ohms.
        /// </summary>
        public static string Consumption
        {
            get
            {
                return "Ток потребления устр-м, (мА)";
            }
        }

        public static string ConsumptionNormal
        {
            get
            {
                return "Ток потребления в “Дежурном режиме”, мА";
            }
        }

        public static string ConsumptionAlarm
        {
            get
            {
                return "Ток потребления в “Тревожном режиме”, мА";
            }
        }

        public static string ConsumptionIKZ
        {
            get
            {
                return "Ток потребления с учётом сработавшего ИКЗ, мА";
            }
        }

        public static string ConsumptionPanel
        {
            get
            {
                return "Общий ток потребления в линии \"ША\", мА";
            }
        }

        /// <summary>
        /// Voltage label in volts (В).
        /// </summary>
        public static string Voltage
        {
            get
            {
                return "U АПС (В)";
            }
        }

        /// <summary>
        /// The word "ring" capitalised, as an option caption. RingLineNameAddition is the same word
        /// in lower case.
        /// </summary>
        public static string IsLoop
        {
            get
            {
                return "Кольцо";
            }
        }

        public static string RingLineNameAddition
        {
            get
            {
                return "кольцо";
            }
        }

        public static string TotalLength
        {
            get
            {
                return "Общая длина кабеля до устр-ва, м";
            }
        }

        /// <summary>
        /// Current pattern with three placeholders: one value, then two more in parentheses split
        /// by a slash. For example, string.Format(LineIValueFull, 12, 10, 15) gives " 12(10/15)
        /// мА". This pattern and LineIValueShort both open with a space; the resistance patterns do
        /// not.
        /// </summary>
        public static string LineIValueFull
        {
            get
            {
                return " {0}({1}/{2}) мА";
            }
        }

        public static string LineIValueShort
        {
            get
            {
                return " {0} мА";
            }
        }

        /// <summary>
        /// Resistance patterns with the same layout. Numbers follow the formatting culture, so
        /// under a Russian culture 4.2, 3.1 and 5 print as "4,2(3,1/5) Ом".
        /// </summary>
        public static string LineRValueFull
        {
            get
            {
                return "{0}({1}/{2}) Ом";
            }
        }

        public static string LineRValueShort
        {
            get
            {
                return "{0} Ом";
            }
        }

        /// <summary>
        /// Abbreviated mode names (standby, alarm, tripped ИКЗ). These are short forms of the
        /// wording in ConsumptionNormal, ConsumptionAlarm and ConsumptionIKZ.
        /// </summary>
        public static string Norm
        {
            get
            {
                return "Деж. реж.";
            }
        }

        public static string Alarm
        {
            get
            {
                return "Трев. реж.";
            }
        }

        public static string ShortСircuit
        {
            get
            {
                return "Сраб. ИКЗ";
            }
        }

        /// <summary>
        /// Label for how many addresses a device occupies.
        /// </summary>
        public static string UsedAddresses
        {
            get
            {
                return "Кол-во занимаемых адресов";
            }
        }

        /// <summary>
        /// Address heading, with a trailing colon.
        /// </summary>
        public static string Address
        {
            get
            {
                return "Адреса:";
            }
        }

        /// <summary>
        /// Address count pattern: {0} takes the count and "/255" is fixed text, so 37 gives
        /// "37/255". The same fixed 255 appears in AddressesUsedBefore and AddressesUsedAfter, so
        /// all three must change together.
        /// </summary>
        public static string AddressTaken
        {
            get
            {
                return "{0}/255";
            }
        }

        /// <summary>
        /// Bulk cable edit wording: change cable type, change cable length, change the ЦБ cable,
        /// the new length field, then apply for one line or for all lines.
        /// </summary>
        public static string ShouldChangeCableType
        {
            get
            {
                return "Изменять тип кабеля";
            }
        }

        public static string ShouldChangeCableLength
        {
            get
            {
                return "Изменять длину кабеля";
            }
        }

        public static string ShouldChangePanelCable
        {
            get
            {
                return "Изменять кабель ЦБ";
            }
        }

        public static string NewCableLength
        {
            get
            {
                return "Длина";
            }
        }

        public static string ApplyChanges
        {
            get
            {
                return "Изменить";
            }
        }

        public static string ApplyChangesForAllLines
        {
            get
            {
                return "Изменить для всех линий";
            }
        }

        /// <summary>
        /// The word "line".
        /// </summary>
        public static string Line
        {
            get
            {
                return "Линия";
            }
        }

        /// <summary>
        /// Voltage drop in volts. TotalVoltage returns the same text as a separate property, so
        /// editing one leaves the other unchanged.
        /// </summary>
        public static string VoltageDrop
        {
            get
            {
                return "Падение напряжения, В";
            }
        }

        /// <summary>
        /// Actual and maximum pairs for the ША line: resistance in ohms, occupied addresses as a
        /// count ("шт"), and voltage drop in volts, including an alarm-mode variant.
        /// </summary>
        public static string TotalResistancePanel
        {
            get
            {
                return "Сопротивление линии “ША“, Ом";
            }
        }

        public static string MaxResistanceLine
        {
            get
            {
                return "Максимальное сопротивление линии “ША“, Ом";
            }
        }

        public static string TotalUsedAddresses
        {
            get
            {
                return "Количество занятых адресов АУ в линии \"ША\", шт";
            }
        }

        public static string MaxUsedAddresses
        {
            get
            {
                return "Максимальное количество АУ в линии \"ША\", шт";
            }
        }

        public static string TotalVoltage
        {
            get
            {
                return "Падение напряжения, В";
            }
        }

        public static string TotalVoltageAlarm
        {
            get
            {
                return "Падение напряжения, трев. реж., В";
            }
        }

        public static string MaxVoltage
        {
            get
            {
                return "Максимальное падение напряжения, В";
            }
        }

        /// <summary>
        /// Maximum total current on the ША line. The Report variant is the same sentence without ",
        /// мА". The four TotalConsumption* strings after Scheme are lower-case continuations that
        /// add the mode and unit.
        /// </summary>
        public static string TotalConsumption
        {
            get
            {
                return "Максимальный суммарный ток, потребляемый АУ в линии \"ША\", мА";
            }
        }

        public static string TotalConsumptionReport
        {
            get
            {
                return "Максимальный суммарный ток, потребляемый АУ в линии \"ША\"";
            }
        }

        /// <summary>
        /// "Values" and "Scheme" headings.
        /// </summary>
        public static string Value
        {
            get
            {
                return "Значения";
            }
        }

        public static string Scheme
        {
            get
            {
                return "Схема";
            }
        }

        public static string TotalConsumptionNorm
        {
            get
            {
                return "в дежурном режиме, мА";
            }
        }

        public static string TotalConsumptionAlarm
        {
            get
            {
                return "в тревожном режиме, мА";
            }
        }

        public static string TotalConsumptionShortСircuit
        {
            get
            {
                return "в дежурном режиме с учетом активированных ИКЗ, мА";
            }
        }

        public static string TotalConsumptionShortСircuitAlarm
        {
            get
            {
                return "в тревожном режиме с учетом активированных ИКЗ, мА";
            }
        }

        /// <summary>
        /// "Limitation", then the ША line topology heading, then the title for adding a central
        /// unit.
        /// </summary>
        public static string Limitation
        {
            get
            {
                return "Ограничение";
            }
        }

        public static string PanelLineConfig
        {
            get
            {
                return "Топология линии \"ША\"";
            }
        }

        public static string AddPanelWindowHeader
        {
            get
            {
                return "Добавление центрального блока";
            }
        }

        /// <summary>
        /// Title pattern: {0} is appended after the English program name, separated by a space.
        /// </summary>
        public static string ProgramName
        {
            get
            {
                return "Address Line Calculator {0}";
            }
        }


        /// <summary>
        /// Название ЦБ.
        /// </summary>
        public static string PanelName
        {
            get
            {
                return "Название ЦБ";
            }
        }

        /// <summary>
        /// Russian program title, written with two styles of quotation marks.
        /// </summary>
        public static string ProgramNameInAbout
        {
            get
            {
                return "ПО “Калькулятор адресной линии «ША»“";
            }
        }

        /// <summary>
        /// "Version {0}" pattern.
        /// </summary>
        public static string CurrentVersion
        {
            get
            {
                return "Версия {0}";
            }
        }

        /// <summary>
        /// One long paragraph with no placeholders. It describes the program as an estimating
        /// calculator of current and voltage drop on the ША addressed line of a central unit, used
        /// to judge a design from cable cross-section, cable length, and the number and type of
        /// devices.
        /// </summary>
        public static string AboutDescriptionText
        {
            get
            {
                return "ПО “Калькулятор адресной линии «ША»” предназначено для оценочного расчета тока и падения напряжения в адресной линии связи «ША» центрального блока FP-01, входящего в состав прибора приемно-контрольного охранно-пожарного и управления адресного Vesta 01F. ПО “Калькулятор адресной линии «ША»” используется для оценки работоспособности, при заданном сечении и длине кабеля, количества и типа подключаемых устройств при проектировании адресной линии «ША».";
            }
        }

        /// <summary>
        /// Close caption. CloseWindowButtonText returns the same word as a separate property.
        /// </summary>
        public static string AboutWindowCloseButtonText
        {
            get
            {
                return "Закрыть";
            }
        }

        public static string AboutWindowHeader
        {
            get
            {
                return "О программе";
            }
        }

        public static string Help
        {
            get
            {
                return "Справка";
            }
        }

        /// <summary>
        /// Contact lines: a name, then e-mail and web strings that carry their own "E-Mail: " and
        /// "Web: " prefixes, then a phone number with no prefix.
        /// </summary>
        public static string Company
        {
            get
            {
                return "Acme";
            }
        }

        public static string CompanyEmail
        {
            get
            {
                return "E-Mail: support@acme.example";
            }
        }

        public static string CompanyWeb
        {
            get
            {
                return "Web: https://acme.example/support/";
            }
        }

        public static string CompanyPhone
        {
            get
            {
                return "+7(000) 000-00-00";
            }
        }

        /// <summary>
        /// {0} takes a line name, giving "cable length of line {0}, m".
        /// </summary>
        public static string NamedLineLength
        {
            get
            {
                return "Длина кабеля линии {0}, м";
            }
        }

        /// <summary>
        /// Maximum line cable length in metres, followed by the group heading for the per-line
        /// lengths.
        /// </summary>
        public static string MaximumLineCableLength
        {
            get
            {
                return "Максимальная длина кабеля линии, м";
            }
        }

        public static string NamedLineLengthGroup
        {
            get
            {
                return "Длины кабелей линий";
            }
        }

        /// <summary>
        /// Copy and Paste captions.
        /// </summary>
        public static string Copy
        {
            get
            {
                return "Копировать";
            }
        }

        public static string Paste
        {
            get
            {
                return "Вставить";
            }
        }

        /// <summary>
        /// Button tooltips: add or delete a device, edit the ЦБ name and cable, move a device one
        /// step up or down, change device type, and add or remove a central unit.
        /// </summary>
        public static string AddDeviceButtonToolTip
        {
            get
            {
                return "Добавить устройство";
            }
        }

        public static string DeleteDeviceButtonToolTip
        {
            get
            {
                return "Удалить устройство";
            }
        }

        public static string EditPanelButtonToolTip
        {
            get
            {
                return "Редактировать название ЦБ, тип и длину кабеля";
            }
        }

        public static string MoveDeviceUpButtonToopTip
        {
            get
            {
                return "Последовательное перемещение устройства вверх";
            }
        }

        public static string MoveDeviceDownButtonToopTip
        {
            get
            {
                return "Последовательное перемещение устройства вниз";
            }
        }

        public static string ChangeDeviceTypeButtonToolTip
        {
            get
            {
                return "Изменить тип устройства";
            }
        }

        public static string AddPanelButtonToolTip
        {
            get
            {
                return "Добавить центральный блок";
            }
        }

        public static string RemovePanelButtonToolTip
        {
            get
            {
                return "Удалить центральный блок";
            }
        }

        /// <summary>
        /// Cable type list tooltips: add a new type, remove the selected one.
        /// </summary>
        public static string AddNewCableTypeButtonToolTip
        {
            get
            {
                return "Добавить новый тип";
            }
        }

        public static string RemoveSelectedCableTypeButtonToolTip
        {
            get
            {
                return "Удалить выбранный тип";
            }
        }

        /// <summary>
        /// Window titles and labels: Change, Device type, Edit, Add and Cables.
        /// </summary>
        public static string ChangeDeviceWindowTitle
        {
            get
            {
                return "Изменить";
            }
        }

        public static string DeviceType
        {
            get
            {
                return "Тип устройства";
            }
        }

        public static string ChangeCableParametersWindowTitle
        {
            get
            {
                return "Редактировать";
            }
        }

        public static string AddDeviceWindowTitle
        {
            get
            {
                return "Добавить";
            }
        }

        public static string CablesWindowTitle
        {
            get
            {
                return "Кабели";
            }
        }

        /// <summary>
        /// Line length in metres, for reports.
        /// </summary>
        public static string ReportLineLength
        {
            get
            {
                return "Длина линии, м";
            }
        }

        /// <summary>
        /// Report saving errors. The first says the file is open in another program and asks to
        /// close it or save elsewhere; the second is a generic failure. ErrorMessageBoxTitle reads
        /// "Error!".
        /// </summary>
        public static string ReportFileIsAlreadyInUseError
        {
            get
            {
                return "Файл отчёта открыт в другой программе, закройте отчёт или сохраните в другой файл.";
            }
        }

        public static string ReportFileUnknownError
        {
            get
            {
                return "Произошла ошибка при сохранении отчёта.";
            }
        }

        public static string ErrorMessageBoxTitle
        {
            get
            {
                return "Ошибка!";
            }
        }

        /// <summary>
        /// Address counts before and after a change, each with {0} and the fixed "/255.".
        /// MaximumNewAddressesUsed takes the per-device maximum in {0}.
        /// </summary>
        public static string AddressesUsedBefore
        {
            get
            {
                return "Занято адресов до: {0}/255.";
            }
        }

        public static string AddressesUsedAfter
        {
            get
            {
                return "Занято адресов после: {0}/255.";
            }
        }

        /// <summary>
        /// Prompt for a new value.
        /// </summary>
        public static string NewValue
        {
            get
            {
                return "Новое значение:";
            }
        }

        /// <summary>
        /// Tooltip stating that changing a device's address count applies to multi-address devices
        /// only.
        /// </summary>
        public static string ChangeAddressesUsedButtonTooltip
        {
            get
            {
                return "Изменить количество занимаемых устройством адресов. Только для многоадресных устройств!";
            }
        }

        public static string MaximumNewAddressesUsed
        {
            get
            {
                return "Доступный максимум адресов на устройство: {0}.";
            }
        }

        public static string ChangeUsedAddressesCountWindowTitle
        {
            get
            {
                return "Редактировать количество занимаемых адресов";
            }
        }

        /// <summary>
        /// Search hint, light and dark theme tooltips, and a close caption.
        /// </summary>
        public static string DefaultSearchPanelHint
        {
            get
            {
                return "Поиск ЦБ";
            }
        }

        public static string LightThemeToolTip
        {
            get
            {
                return "Светлая тема";
            }
        }

        public static string DarkThemeToolTip
        {
            get
            {
                return "Тёмная тема";
            }
        }

        public static string CloseWindowButtonText
        {
            get
            {
                return "Закрыть";
            }
        }

        /// <summary>
        /// Device totals: the overall count, and the count and list of devices per ЦБ.
        /// </summary>
        public static string AllDevicesCount
        {
            get
            {
                return "Общее количество";
            }
        }

        public static string UsedDevices
        {
            get
            {
                return "Количество и перечень устройств у ЦБ";
            }
        }

        /// <summary>
        /// Report entries: a PDF report, an XLSX report, a cable log export, and the Reports
        /// heading.
        /// </summary>
        public static string ReportPDF
        {
            get
            {
                return "Отчёт по расчёту в формате PDF";
            }
        }

        public static string ReportXLSX
        {
            get
            {
                return "Отчёт по расчёту в формате XLSX";
            }
        }

        public static string ReportCablesXLSX
        {
            get
            {
                return "Отчёт для \"Кабельного журнала\"";
            }
        }

        public static string Reports
        {
            get
            {
                return "Отчёты";
            }
        }

        /// <summary>
        /// Cable brand labels: the brand, the brands window title, and a new brand.
        /// </summary>
        public static string Brand
        {
            get
            {
                return "Марка";
            }
        }

        public static string BrandsWindowTitle
        {
            get
            {
                return "Марки кабелей";
            }
        }

        public static string NewBrand
        {
            get
            {
                return "Новая марка";
            }
        }

        /// <summary>
        /// "Inversion", then "New device type".
        /// </summary>
        public static string Inverse
        {
            get
            {
                return "Инверсия";
            }
        }

        public static string NewDeviceType
        {
            get
            {
                return "Новый тип устройства";
            }
        }
    }
}
