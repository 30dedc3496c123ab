/*
 * Lists every kind of device that can be added, one enum member per kind, and each member carries
 * a Display attribute whose Name is the short label and whose Description is the full device
 * title. The members have no explicit values, so they are numbered from 0 in declaration order: MC
 * is 0 and the last member, IPDA_SHA_ISO, is 51. Inserting or reordering members therefore changes
 * the number of every later member. Members ending in _ISO sit directly after their base member.
 */
using System.ComponentModel.DataAnnotations;

namespace Calculator.Common.Enums;

/// <summary>
/// Все типы добавляемых устройств
/// </summary>
public enum EDeviceType
{
    /// <summary>
    /// First member, so its underlying value is 0.
    /// </summary>
    [Display(Name = "МС", Description = "Модуль сопряжения адресных пожарных извещателей серии МС")]
    MC,
        
    /// <summary>
    /// The "(ША)" suffix in the Name matches the Display Name of ELineName.LineRing; the Eridan
    /// members further down have labels without it.
    /// </summary>
    [Display(Name = "ИПД (ША)", Description = "Извещатель пожарный дымовой адресный ИП 212-2SF")]
    IPD_SHA,

    [Display(Name = "ИПД (ША)_ISO", Description = "Извещатель пожарный дымовой адресный ИП 212-2SF-ISO")]
    IPD_SHA_ISO,

    [Display(Name = "ИПТ (ША)", Description = "Извещатель пожарный тепловой адресный ИП 101-2SF-PR")]
    IPT_SHA,

    [Display(Name = "ИПТ (ША)_ISO", Description = "Извещатель пожарный тепловой адресный ИП 101-2SF-PR-ISO")]
    IPT_SHA_ISO,

    [Display(Name = "ИПДЛ (ША)", Description = "Извещатель пожарный дымовой линейный адресный серии ИП 212-75SF ")]
    IPDL_SHA,

    [Display(Name = "ИПДЛ (ША)_ISO",
        Description = "Извещатель пожарный дымовой линейный адресный серии ИП 212-75SF")]
    IPDL_SHA_ISO,

    [Display(Name = "ИПР (ША)", Description = "Извещатель пожарный ручной адресный ИП513-2SF-A (3SF-A)")]
    IPR_SHA,

    [Display(Name = "УДП (ША)", Description = "Устройство дистанционного пуска адресное УДП-2SF-A (3SF-A)")]
    UDP_SHA,

    /// <summary>
    /// AM_NO and AM_NC, like AMZ_NC and AMZ_NO below, are one series split by the NO or NC ending
    /// of the name.
    /// </summary>
    [Display(Name = "AM-NO", Description = "Адресная метка серии AM-NО")]
    AM_NO,

    [Display(Name = "AM-NC", Description = "Адресная метка серии AM-NC")]
    AM_NC,

    [Display(Name = "ISO-FP", Description = "Изолятор короткого замыкания серии ISO-FP")]
    ISO_FP,

    /// <summary>
    /// Differs from ISO_FP only in that its Description adds forming a branch.
    /// </summary>
    [Display(Name = "ISO-FP-T", Description = "Изолятор короткого замыкания серии ISO-FP с формированием ответвления")]
    ISO_FP_T,

    /// <summary>
    /// AVO_5 and AVO_10 are the same light sounder series in two modes, normal and increased
    /// brightness, kept as separate members.
    /// </summary>
    [Display(Name = "AVO_5", Description = "Световой оповещатель адресный серии AVO в нормал. режиме")]
    AVO_5,

    [Display(Name = "AVO_10", Description = "Световой оповещатель адресный серии AVO в режиме повыш. яркости")]
    AVO_10,

    [Display(Name = "AMZ-NC", Description = "Модуль подключения неадресной линии серии AMZ-NC")]
    AMZ_NC,

    [Display(Name = "AMZ-NO", Description = "Модуль подключения неадресной линии серии AMZ-NO")]
    AMZ_NO,

    /// <summary>
    /// AMC_PS and AMC_Line are one control module series, split by supply: an external unit for
    /// AMC_PS and the "ША" line for AMC_Line.
    /// </summary>
    [Display(Name = "AMC_PS", Description = "Модуль управления серии АМС с питанием от внешнего ИБЭ")]
    AMC_PS,

    [Display(Name = "AMC_Line", Description = "Модуль управления серии АМС с питанием от линии \"ША\"")]
    AMC_Line,

    [Display(Name = "AMR", Description = "Релейный модуль серии AMR")]
    AMR,

    [Display(Name = "AMK", Description = "Модуль управления клапаном серии АМК")]
    AMK,

    [Display(Name = "AMS", Description = "Модуль пуска серии AMS")]
    AMS,

    /// <summary>
    /// From here each "-44", "-42", "-4" and "-8" module is listed without and then with ИКЗ, the
    /// _ISO member being the "с ИКЗ" variant.
    /// </summary>
    [Display(Name = "AMC-44", Description = "Модуль ввода-вывода серии АМС-44 без ИКЗ")]
    AMC_44,

    [Display(Name = "AMC-44_ISO", Description = "Модуль ввода-вывода серии АМС-44 с ИКЗ")]
    AMC_44_ISO,

    [Display(Name = "AMC-42", Description = "Модуль ввода-вывода серии АМС-42 без ИКЗ")]
    AMC_42,

    [Display(Name = "AMC-42_ISO", Description = "Модуль ввода-вывода серии АМС-42 с ИКЗ")]
    AMC_42_ISO,

    [Display(Name = "AMR-4", Description = "Релейный модуль серии AMR-4 без ИКЗ")]
    AMR_4,

    [Display(Name = "AMR-4_ISO", Description = "Релейный модуль серии AMR-4 с ИКЗ")]
    AMR_4_ISO,

    [Display(Name = "AMZ-8", Description = "Модуль подключения датчиков серии AMZ-8 без ИКЗ")]
    AMZ_8,

    [Display(Name = "AMZ-8_ISO", Description = "Модуль подключения датчиков серии AMZ-8 с ИКЗ")]
    AMZ_8_ISO,

    /// <summary>
    /// One member covers both PS-12 and PS-24 supplies named in its Description.
    /// </summary>
    [Display(Name = "PS", Description = "Источник бесперебойного электропитания серии PS-12 или PS-24")]
    PS,

    [Display(Name = "AM-PC", Description = "Модуль контроля напряжения и линии связи AM-PC")]
    AM_PC,

    [Display(Name = "LMP-1", Description = "Модуль грозозащиты серии LPM-1")]
    LMP_1,

    /// <summary>
    /// Start of the Eridan-prefixed members (values 33 to 47); here the ISO variant is marked by an
    /// "ISO" ending with no underscore and by "-ИЗО" in the Name.
    /// </summary>
    [Display(Name = "ИПР", Description = "Извещатель пожарный ручной адресный серии ИП535-07еа")]
    EridanIPR,

    [Display(Name = "ИПР-ИЗО", Description = "Извещатель пожарный ручной адресный серии ИП535-07еа с ИКЗ")]
    EridanIPRISO,

    [Display(Name = "УДП", Description = "Устройство дистанционного пуска адресное серии ИП535-07еа-«ПУСК»")]
    EridanUDP,

    [Display(Name = "УДП-ИЗО", Description = "Устройство дистанционного пуска адресное серии ИП535-07еа-«ПУСК» с ИКЗ")]
    EridanUDPISO,

    [Display(Name = "СМК", Description = "Датчик магнитоконтактный адресный серии ИО102-07еа")]
    EridanSMK,

    [Display(Name = "ИПT-Ex", Description = "Извещатель пожарный тепловой взрывозащищенный адресный ИП101-07а")]
    EridanIPTEx,

    [Display(Name = "ИК", Description = "Извещатель пожарный пламени общепромышленный адресный серии ИПП-07еа-330-1 (\"Гелиос-3 ИК\" Д1)")]
    EridanIK,

    [Display(Name = "ИК/УФ", Description = "Извещатель пожарный пламени общепромышленный адресный серии ИПП-07еа-329/330-1 (\"Гелиос-ИК/УФ\" Д1)")]
    EridanIKUF,

    [Display(Name = "ООП(З)", Description = "Оповещатель пожарный звуковой адресный серии ВС-07е-а")]
    EridanOOPZ,

    [Display(Name = "ООП(К)", Description = "Оповещатель пожарный светозвуковой адресный серии ВС-07е-а-ЗИ")]
    EridanOOPK,

    [Display(Name = "ТАБЛО", Description = "Оповещатель пожарный световой адресный серии ЭКРАН-а-С")]
    EridanDisplayBoard,

    [Display(Name = "ТАБЛО(К)", Description = "Оповещатель пожарный светозвуковой адресный серии ЭКРАН-а-СЗ")]
    EridanDisplayBoardK,

    [Display(Name = "ТАБЛО(И)", Description = "Оповещатель пожарный световой/светозвуковой серии ЭКРАН-ИНФО-RGB-a")]
    EridanDisplayBoardI,

    /// <summary>
    /// EridanIZOExT and EridanIZOExP are the tee and pass-through forms of the same isolator.
    /// </summary>
    [Display(Name = "ИЗО-Ех-Т", Description = "Изолятор короткого замыкания тройниковый ИЗО-Ex-Д1-Т")]
    EridanIZOExT,

    [Display(Name = "ИЗО-Ех-П", Description = "Изолятор короткого замыкания проходной ИЗО-Ex-Д1-П")]
    EridanIZOExP,

    [Display(Name = "ШУК", Description = "Шкаф управления и контроля серии ШУК")]
    SHUK,

    [Display(Name = "ШУК_ISO", Description = "Шкаф управления и контроля серии ШУК с ИКЗ")]
    SHUK_ISO,
    
    /// <summary>
    /// Last pair; IPDA_SHA_ISO ends the enum with value 51.
    /// </summary>
    [Display(Name = "ИПДА (ША)", Description = "Извещатель пожарный дымовой аспирационный")]
    IPDA_SHA,
    
    [Display(Name = "ИПДА (ША)_ISO", Description = "Извещатель пожарный дымовой аспирационный с ИКЗ")]
    IPDA_SHA_ISO
}
