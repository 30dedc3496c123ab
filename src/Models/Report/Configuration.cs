/*
 * Report view of one panel configuration: the panel's name, one ReportChannel per channel in
 * channel order, and an InformationReport with the panel's totals.
 */
using System.Collections.Generic;
using System.Linq;
using Calculator.ViewModels;

namespace Calculator.Models.Report;

/// <summary>
/// Класс конифигурации
/// </summary>
internal sealed class Configuration
{
    #region Properties

    /// <summary>
    /// Наименование конфигураций
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Список шлейфов
    /// </summary>
    public List<ReportChannel> Channels { get; set; }

    /// <summary>
    /// Holds a single item, built in the constructor from the same view model.
    /// </summary>
    public List<InformationReport> Informations { get; set; }

    #endregion

    public Configuration(PanelConfigurationViewModel panelConfigurationViewModel)
    {
        Name = panelConfigurationViewModel.Panel.Name;
        Channels = panelConfigurationViewModel.Panel.Channels.Select(item => new ReportChannel(item)).ToList();
        Informations = [new InformationReport(panelConfigurationViewModel)];
    }
}
