/*
 * Builds the ordered rows of a panel's summary table, where each PanelInfo pairs a label with a
 * value from the view model and the limit it is measured against. The rows keep a fixed order:
 * resistance, used addresses, voltage, total line length, one sub-level row per line info, then a
 * consumption heading followed by four sub-level current rows.
 */
using System.Collections.Generic;
using System;
using Calculator.Assets.Languages;
using Calculator.Common.Extensions;
using Calculator.Common.Items;
using Calculator.ViewModels;

namespace Calculator.Models.Report;

/// <summary>
/// Информация
/// </summary>
internal sealed class InformationReport
{
    #region Properties

    public List<PanelInfo> PanelInfos { get; set; }

    /// <summary>
    /// The limits are read from ValidationParameterLimits when the object is created and reused as
    /// the MaxValue of the rows below.
    /// </summary>
    public double LimitI { get; set; } = ValidationParameterLimits.LimitI;

    public double LimitR { get; set; } = ValidationParameterLimits.LimitR;

    public double LimitLength { get; set; } = ValidationParameterLimits.LimitLineCableLength;

    public double LimitV { get; set; } = ValidationParameterLimits.LimitV;

    #endregion

    public InformationReport(PanelConfigurationViewModel panelConfigurationViewModel)
    {
        // The line length row adds both line cable lengths and rounds to two places; e.g. 120.456
        // and 30.1 give 150.56.
        PanelInfos =
        [
            new PanelInfo { Property = ResManager.TotalResistancePanel, Value = panelConfigurationViewModel.LineRCommon, MaxValue = this.LimitR },
            new PanelInfo { Property = ResManager.TotalUsedAddresses, Value = panelConfigurationViewModel.CountAddress, MaxValue = ValidationParameterLimits.LimitDevices },
            new PanelInfo { Property = ResManager.Voltage, Value = panelConfigurationViewModel.Voltage, MaxValue = this.LimitV },
            new PanelInfo { Property = ResManager.ReportLineLength, Value = Math.Round(panelConfigurationViewModel.LineCableLength1 + panelConfigurationViewModel.LineCableLength2, 2), MaxValue = this.LimitLength },
        ];

        // Per-line rows sit one level down, with MaxValue set to ZeroMaxValueDoNotColor (0).
        panelConfigurationViewModel.LineInfos.ForEachM(item => this.PanelInfos.Add(new PanelInfo { Property = item.Name, Value = item.LineLength, MaxValue = InformationReport.ZeroMaxValueDoNotColor, Level = InformationReport.InfosTreeSubLevel }));

        // Heading row for the consumption group: Value is MinusOneValueDoNotShow (-1), and
        // MaxValue stays 0.
        PanelInfos.Add(new PanelInfo { Property = ResManager.TotalConsumptionReport, Value = InformationReport.MinusOneValueDoNotShow });
        // The four current rows that follow are each measured against LimitI.
        PanelInfos.Add(new PanelInfo { Property = ResManager.TotalConsumptionNorm, Value = panelConfigurationViewModel.LineICommon, MaxValue = this.LimitI, Level = InformationReport.InfosTreeSubLevel });
        PanelInfos.Add(new PanelInfo { Property = ResManager.TotalConsumptionAlarm, Value = panelConfigurationViewModel.LineIAlarmCommon, MaxValue = this.LimitI, Level = InformationReport.InfosTreeSubLevel });
        PanelInfos.Add(new PanelInfo { Property = ResManager.TotalConsumptionShortСircuit, Value = panelConfigurationViewModel.LineIKZCommon, MaxValue = this.LimitI, Level = InformationReport.InfosTreeSubLevel });
        PanelInfos.Add(new PanelInfo { Property = ResManager.TotalConsumptionShortСircuitAlarm, Value = panelConfigurationViewModel.LineIKZAlarmCommon, MaxValue = this.LimitI, Level = InformationReport.InfosTreeSubLevel });
    }

    private const double ZeroMaxValueDoNotColor = 0;

    private const double MinusOneValueDoNotShow = -1;

    private const int InfosTreeSubLevel = 1;
}
