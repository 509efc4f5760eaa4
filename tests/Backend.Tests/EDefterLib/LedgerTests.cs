/*
 * Tests DefterService's building, checking and splitting of ledgers without a database, plus a
 * round trip of a journal ledger through YevmiyeXmlService and LedgerParser. Every test gets its
 * repository from NoDbRepository, a remoting proxy that answers only the four calls the tested
 * paths make, and most build their lines with Line, so only account, side, amount and entry number
 * vary between cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.utils;
using Xunit;

namespace Backend.Tests.EDefterLib
{
    public class LedgerTests
    {
        // The ledger store without a database: signature settings exist, no user is known, logs are dropped.
        private class NoDbRepository : RealProxy
        {
            public NoDbRepository() : base(typeof(IEDefterRepository)) { }

            /// <summary>
            /// A call to any other repository method throws NotSupportedException, so a test that
            /// unexpectedly reaches the database fails.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result;
                switch (call.MethodName)
                {
                    // Null only when the third argument is "TIMESTAMPSERVER"; every other lookup
                    // gets an empty TBLEIMZAREG.
                    case nameof(IEDefterRepository.GetEImzaReg): result = call.Args[2] as string == "TIMESTAMPSERVER" ? null : new TBLEIMZAREG(); break;
                    case nameof(IEDefterRepository.GetUserInfo): result = new List<LedgerUser>(); break;
                    case nameof(IEDefterRepository.GetBFormMasEk): result = new List<DefterData>(); break;
                    case nameof(IEDefterRepository.InsertLog): result = null; break;
                    default: throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// fisNo must be numeric, since it also gives RES_YEVM_NO. Every line is dated 5 March
        /// 2024, inside the March range that Ledger uses. The first test shows BA "1" as debit: its
        /// "1" lines sum to 1180.50 + 250 = 1430.50, the expected TotalDebit.
        /// </summary>
        private static DefterData Line(string fisNo, int sira, string account, string ba, decimal amount) => new DefterData
        {
            FISNO = fisNo, SIRA = sira, EDEFTER_SIRA = sira, RES_YEVM_NO = int.Parse(fisNo), TARIH = new DateTime(2024, 3, 5),
            ANA_HES_KOD = account, AHS_ADI = "HESAP " + account, HES_KOD = account + ".01", DHS_ADI = "ALT HESAP", BA = ba, TUTAR = amount,
            ACIKLAMA = "Satış", MASACIK1 = "Fiş " + fisNo, KAYITYAPANKUL = "MUHASEBE", IDENTIFIER = "1234567890", OIDENTIFIER = "ÖRNEK A.Ş.",
            ENTITYPHONENUMBER = "0212", ENTITYEMAIL = "a@b.c", OBUILDINGNUMBER = "1", OADDRESSSTREET = "Cadde", OADDRESSCITY = "İstanbul",
            OADDRESSPOSTAL = "34000", OADDRESSCOUNTRY = "Türkiye", ENTITYWEBSITE = "www.ornek.com", BUSINESSDESC = "Ticaret",
            FISCALYEARSTART = new DateTime(2024, 1, 1), FISCALYEAREND = new DateTime(2024, 12, 31), EDEFTERSUBE_KODU = -999,
            EDEFTERMUHURLEMETIP = (int)SignLedgerTypeEnum.JalriLioIntegrator, ACCOUNTANTNAME = "MALİ MÜŞAVİR"
        };

        /// <summary>
        /// A journal ledger over the whole of March 2024, built from the given lines through a
        /// repository with no database.
        /// </summary>
        private static DorlevelDefter Ledger(params DefterData[] lines) =>
            new DefterService(new NoDbRepository().GetTransparentProxy() as IEDefterRepository)
                .CreateDorlevelDefter(lines.ToList(), new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), 1, 7, DefterTypeEnum.YevmiyeDefter);

        [Fact]
        public void YevmiyeLedgerWrittenByTheXmlServiceReadsBackWithTheSameTotals()
        {
            // Entry 1 balances 1180.50 debit against 1000 + 180.50 credit; entry 2 balances 250
            // against 250.
            var defter = Ledger(
                Line("1", 1, "100", "1", 1180.50m), Line("1", 2, "600", "2", 1000m), Line("1", 3, "391", "2", 180.50m),
                Line("2", 4, "320", "1", 250m), Line("2", 5, "102", "2", 250m));

            var xml = new YevmiyeXmlService(defter).CreateYevmiyeXml();
            // The parser gets the declaration followed by the document text, encoded as UTF-8.
            var parsed = LedgerParser.Parse(Encoding.UTF8.GetBytes(xml.Declaration + xml.ToString()), "1234567890-202403-Y-000001.xml");

            Assert.Equal(LedgerTypeEnum.YevmiyeDefter, parsed.DefterType);
            Assert.Equal(1430.50m, defter.TotalDebit);
            Assert.Equal(defter.TotalDebit, parsed.TotalDebit);
            Assert.Equal(defter.TotalCredit, parsed.TotalCredit);
            Assert.Equal("1234567890", parsed.Identifier);
        }

        [Fact]
        public void ValidationRejectsOnlyTheEntryWhoseDebitAndCreditTotalsDiffer()
        {
            // Entry 1 balances at 500 against 500; entry 2 has 250 debit against 200 credit, so
            // only entry 2 should be reported.
            var defter = Ledger(
                Line("1", 1, "100", "1", 500m), Line("1", 2, "600", "2", 500m),
                Line("2", 3, "320", "1", 250m), Line("2", 4, "102", "2", 200m));

            var messages = new DefterService(new NoDbRepository().GetTransparentProxy() as IEDefterRepository).ValidateData(defter);

            Assert.Contains("2 numaralı fişte borç toplamı alacak toplamına eşit değil.", messages);
            Assert.DoesNotContain("1 numaralı fişte borç", messages);
        }

        [Fact]
        public void InventoryEntryTotalsIncludeMainAccountCodesPaddedWithSpaces()
        {
            // The main account code carries trailing spaces; the header should still total 500
            // debit and 200 credit, with two decimals.
            var lines = new List<DefterData> { Line("1", 1, "100  ", "1", 500m), Line("1", 2, "100  ", "2", 200m) };
            var header = new DefterService(new NoDbRepository().GetTransparentProxy() as IEDefterRepository)
                .CreateDorlevelDefter(lines, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), 1, 7, DefterTypeEnum.EnvanterDefter)
                .Xbrl.AccountingEntries.EntryHeaders.Single();

            Assert.Equal("500.00", header.TotalDebit);
            Assert.Equal("200.00", header.TotalCredit);
        }

        [Fact]
        public void JournalAndInventoryPartsEndBeforeTheEntryThatPassesTheLineLimit()
        {
            var service = new DefterService(new NoDbRepository().GetTransparentProxy() as IEDefterRepository);
            // Four entries of 40000 lines each, dated 4 to 7 March.
            var data = Enumerable.Range(1, 4).Select(n => new GroupedData { YevNo = n, GroupCount = 40000, GroupDate = new DateTime(2024, 3, 3 + n) }).ToList();
            // A local function, so each grouping call gets a fresh list and cannot see what the
            // other call did to its parts.
            List<PartDate> Month() => new List<PartDate> { new PartDate { StartDate = new DateTime(2024, 3, 1), EndDate = new DateTime(2024, 3, 31), StartYevNo = 1, EndYevNo = 4, PartStatus = PartStatusEnum.NotProcessed } };

            // Two entries give 80000 lines, and a third would raise that to 120000, past the
            // limit; so each part closes after two entries.
            var expected = new[] { "1-2:80000", "3-4:80000" };
            Assert.Equal(expected, service.GroupDefterData(data, Month()).Select(g => $"{g.StartYevNo}-{g.EndYevNo}:{g.Count}"));
            Assert.Equal(expected, service.GroupEnvanterData(data, Month()).Select(g => $"{g.StartYevNo}-{g.EndYevNo}:{g.Count}"));
        }
    }
}
