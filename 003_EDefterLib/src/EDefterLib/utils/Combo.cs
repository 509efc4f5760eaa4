/*
 * Builds the lists of description/value pairs that fill selection lists: months, ledger types,
 * archive ledger types, signing types, years and log types. In each enum-based item, Description
 * comes from ValueToString, which reads the field's StringValueAttribute and falls back to the
 * integer. Value is always the enum's integer code as a string. The month, ledger and archive
 * lists begin with the shared SecinizItem; the signing, year and log lists do not.
 * GetSignLedgerTypeEnumByBFormMuhurTip converts an integer seal type code into the signing enum.
 */
using System;
using System.Collections.Generic;
using EDefterLib.Enums;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class Combo
    {
        /// <summary>
        /// A single static, non-readonly instance. Every list that starts with it holds this same
        /// object, so changing its Description or Value changes the placeholder in every list
        /// already built.
        /// </summary>
        public static ComboItem SecinizItem = new ComboItem { Description = "Seçiniz...", Value = "-1" };

        /// <summary>
        /// Returns thirteen items: the placeholder at index 0, then the twelve months in calendar
        /// order. ValueToIntString gives the same integer text as the explicit casts used in the
        /// other lists.
        /// </summary>
        public static List<ComboItem> GetMonthItems()
        {
            return new List<ComboItem>
            {
                SecinizItem,
                new ComboItem{Description = MonthEnum.Ocak.ValueToString(), Value= MonthEnum.Ocak.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Subat.ValueToString(), Value= MonthEnum.Subat.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Mart.ValueToString(), Value= MonthEnum.Mart.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Nisan.ValueToString(), Value= MonthEnum.Nisan.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Mayis.ValueToString(), Value= MonthEnum.Mayis.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Haziran.ValueToString(), Value= MonthEnum.Haziran.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Temmuz.ValueToString(), Value= MonthEnum.Temmuz.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Agustos.ValueToString(), Value= MonthEnum.Agustos.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Eylul.ValueToString(), Value= MonthEnum.Eylul.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Ekim.ValueToString(), Value= MonthEnum.Ekim.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Kasim.ValueToString(), Value= MonthEnum.Kasim.ValueToIntString()},
                new ComboItem{Description = MonthEnum.Aralik.ValueToString(), Value= MonthEnum.Aralik.ValueToIntString()}
            };
        }

        /// <summary>
        /// Returns five items: the placeholder followed by the four ledger types.
        /// </summary>
        public static List<ComboItem> GetDefterTypes()
        {
            return new List<ComboItem>
            {
                SecinizItem,
                new ComboItem{Description = DefterTypeEnum.YevmiyeDefter.ValueToString(), Value= ((int)DefterTypeEnum.YevmiyeDefter).ToString()},
                new ComboItem{Description = DefterTypeEnum.BuyukDefter.ValueToString(), Value= ((int)DefterTypeEnum.BuyukDefter).ToString()},
                new ComboItem{Description = DefterTypeEnum.DefterRaporBerat.ValueToString(), Value= ((int)DefterTypeEnum.DefterRaporBerat).ToString()},
                new ComboItem{Description = DefterTypeEnum.EnvanterDefter.ValueToString(), Value= ((int)DefterTypeEnum.EnvanterDefter).ToString()}
            };
        }

        /// <summary>
        /// Returns seven items: the placeholder followed by the six archive ledger types.
        /// </summary>
        public static List<ComboItem> GetArcDefterTypes()
        {
            return new List<ComboItem>
            {
                SecinizItem,
                new ComboItem{Description = ArcLedgerTypeEnum.YevmiyeDefter.ValueToString(), Value= ((int)ArcLedgerTypeEnum.YevmiyeDefter).ToString()},
                new ComboItem{Description = ArcLedgerTypeEnum.YevmiyeDefterBerat.ValueToString(), Value= ((int)ArcLedgerTypeEnum.YevmiyeDefterBerat).ToString()},
                new ComboItem{Description = ArcLedgerTypeEnum.YevmiyeDefterOnayBerat.ValueToString(), Value= ((int)ArcLedgerTypeEnum.YevmiyeDefterOnayBerat).ToString()},
                new ComboItem{Description = ArcLedgerTypeEnum.BuyukDefter.ValueToString(), Value= ((int)ArcLedgerTypeEnum.BuyukDefter).ToString()},
                new ComboItem{Description = ArcLedgerTypeEnum.BuyukDefterBerat.ValueToString(), Value= ((int)ArcLedgerTypeEnum.BuyukDefterBerat).ToString()},
                new ComboItem{Description = ArcLedgerTypeEnum.BuyukDefterOnayBerat.ValueToString(), Value= ((int)ArcLedgerTypeEnum.BuyukDefterOnayBerat).ToString()}
            };
        }

        /// <summary>
        /// Has no placeholder, so the list holds exactly the two signing types.
        /// </summary>
        public static List<ComboItem> GetDefterSignTypes() {
            return new List<ComboItem> {
                        new ComboItem{Description = Enums.SignLedgerTypeEnum.MukellefMusavir.ValueToString(), Value= ((int)Enums.SignLedgerTypeEnum.MukellefMusavir).ToString()},
                        new ComboItem{Description = Enums.SignLedgerTypeEnum.JalriLioIntegrator.ValueToString(), Value= ((int)Enums.SignLedgerTypeEnum.JalriLioIntegrator).ToString()},
                    };
        }

        /// <summary>
        /// Covers 2010 through the current local year, inclusive, so the list grows every year; in
        /// 2024 it holds 15 items. Description and Value are the same year text, and there is no
        /// placeholder.
        /// </summary>
        public static List<ComboItem> GetYearInfo() { 
            var l = new List<ComboItem>();
            for (int i = 2010; i <= System.DateTime.Now.Year; i++)
            {
                l.Add(new ComboItem{Description = i.ToString(), Value = i.ToString()});
            }
            return l;
        }

        /// <summary>
        /// Returns the seven log types, with no placeholder.
        /// </summary>
        public static List<ComboItem> GetLogTypesTypes()
        {
            return new List<ComboItem>
            {
                new ComboItem{Description = LogTypeEnum.Verbose.ValueToString(), Value= ((int)LogTypeEnum.Verbose).ToString()},
                new ComboItem{Description = LogTypeEnum.CreateLedger.ValueToString(), Value= ((int)LogTypeEnum.CreateLedger).ToString()},
                new ComboItem{Description = LogTypeEnum.DeleteLedger.ValueToString(), Value= ((int)LogTypeEnum.DeleteLedger).ToString()},
                new ComboItem{Description = LogTypeEnum.Info.ValueToString(), Value= ((int)LogTypeEnum.Info).ToString()},
                new ComboItem{Description = LogTypeEnum.Warning.ValueToString(), Value= ((int)LogTypeEnum.Warning).ToString()},
                new ComboItem{Description = LogTypeEnum.Error.ValueToString(), Value= ((int)LogTypeEnum.Error).ToString()},
                new ComboItem{Description = LogTypeEnum.Archive.ValueToString(), Value= ((int)LogTypeEnum.Archive).ToString()}
            };
        }

        /// <summary>
        /// Code 1 gives MukellefMusavir and code 2 gives JalriLioIntegrator. Any other code, such
        /// as 0, 3 or a negative value, also gives MukellefMusavir, so callers cannot tell an
        /// unknown code from 1.
        /// </summary>
        public static SignLedgerTypeEnum GetSignLedgerTypeEnumByBFormMuhurTip(int muhurTip)
        {
            switch (muhurTip)
            {
                case 1:
                    return SignLedgerTypeEnum.MukellefMusavir;
                case 2:
                    return SignLedgerTypeEnum.JalriLioIntegrator;
                default:
                    return SignLedgerTypeEnum.MukellefMusavir;
            }
        }
    }
}
