/*
 * Holds SQL text for two engines. Names ending in Ora use Oracle syntax (:name binds, NVL,
 * SUBSTR/INSTR, ||), while names ending in Sql and most unsuffixed ones use SQL Server syntax
 * (@name, ISNULL, SUBSTRING/CHARINDEX, +, DORLEVEL.. names). The texts number journal vouchers and
 * lines, read and total lines, probe and extend the ledger, log and registry tables, and store,
 * fetch and change ledger rows. The journal reads keep only vouchers whose RES_YEVM_NO lies in a
 * range, so numbering must run first; Alter and Create texts fail on existing objects, so their
 * Check counterparts come first.
 */
namespace EDefterLib.db
{
    /// <summary>
    /// ComVisible(false) keeps this class out of the COM type library, so only .NET callers reach
    /// these strings. Every member is a public static field, and the few without readonly can be
    /// reassigned by any code in the process.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class SqlStrings
    {
        /// <summary>
        /// Gives each voucher header of one year and month a sequence number in RES_YEVM_NO. The
        /// inner query ranks the lines of each FISNO and keeps rank 1, which is the voucher's first
        /// line by date, voucher, BA, account and SIRA. The outer ROW_NUMBER then numbers those
        /// first lines across the month. Example: vouchers 7 and 9 with first lines on day 3 and
        /// voucher 4 on day 5 get 1, 2 and 3. The correlated subquery is scalar, so a header of
        /// that year and month with no line between STARTDATE and ENDDATE is set to NULL.
        /// </summary>
        public static readonly string SetMaddeNoOra = "UPDATE TBLMUHMAS MAS\r\n" +
            "            SET    MAS.RES_YEVM_NO =\r\n" +
            "                   (SELECT RNO\r\n" +
            "                   FROM    (SELECT  ROW_NUMBER() OVER (ORDER BY TARIH, FISNO,BA,HES_KOD,SIRA) RNO,\r\n" +
            "                                    YIL_KODU                                                     ,\r\n" +
            "                                    AY_KODU                                                      ,\r\n" +
            "                                    FISNO\r\n" +
            "                           FROM     ( SELECT  ROW_NUMBER() OVER (PARTITION BY FISNO ORDER BY MUHF.TARIH, MUHF.FISNO,MUHF.BA,MUHF.HES_KOD,MUHF.SIRA) R,\r\n" +
            "                                             FISNO,\r\n" +
            "                                             YIL_KODU,\r\n" +
            "                                             AY_KODU,\r\n" +
            "                                             SIRA,\r\n" +
            "                                             HES_KOD,\r\n" +
            "                                             BA,\r\n" +
            "                                             TARIH\r\n" +
            "                                    FROM     TBLMUHFIS MUHF\r\n" +
            "                                    WHERE    YIL_KODU=:YIL_KODU\r\n" +
            "                                    AND      AY_KODU=:AY_KODU\r\n" +
            "                                    AND      TARIH BETWEEN :STARTDATE AND :ENDDATE\r\n" +
            "                                    )\r\n" +
            "                                    FIS\r\n" +
            "                           WHERE    FIS.R=1\r\n" +
            "                           )\r\n" +
            "                           MFIS\r\n" +
            "                   WHERE   MFIS.FISNO  =MAS.MAS_FISNO\r\n" +
            "                   AND     MFIS.YIL_KODU = MAS.YIL_KODU\r\n" +
            "                   AND     MFIS.AY_KODU=MAS.AY_KODU\r\n" +
            "                   )\r\n" +
            "            WHERE  MAS.YIL_KODU=:YIL_KODU AND MAS.AY_KODU=:AY_KODU";
        /// <summary>
        /// Writes a running number into EDEFTER_SIRA for each line of one year and month dated in
        /// the range. Lines are ordered by date, voucher, BA, account code and SIRA, and matched
        /// back on year, month, FISNO and SIRA. SIRA is only the last tie-breaker, so within a
        /// voucher the lines follow BA and account order. Example: voucher 7 has SIRA 1 on account
        /// 30 and SIRA 2 on account 10, both under the same BA; SIRA 2 gets 1 and SIRA 1 gets 2.
        /// Lines with zero or negative TUTAR are numbered too, while the journal reads leave them
        /// out.
        /// </summary>
        public static readonly string SetEdefterSiraOra = "UPDATE TBLMUHFIS MFIS\r\n" +
            "            SET    MFIS.EDEFTER_SIRA =\r\n" +
            "                    (SELECT R\r\n" +
            "                    FROM    (SELECT  ROW_NUMBER() OVER (ORDER BY MUHF.TARIH, MUHF.FISNO,MUHF.BA,MUHF.HES_KOD,MUHF.SIRA) R,\r\n" +
            "                                    YIL_KODU,\r\n" +
            "                                    AY_KODU,\r\n" +
            "                                    FISNO,\r\n" +
            "                                    SIRA\r\n" +
            "                            FROM     TBLMUHFIS MUHF\r\n" +
            "                            WHERE    MUHF.TARIH BETWEEN :STARTDATE AND :ENDDATE\r\n" +
            "                            AND      MUHF.YIL_KODU=:YIL_KODU\r\n" +
            "                            AND      MUHF.AY_KODU=:AY_KODU\r\n" +
            "                            )\r\n" +
            "                            FIS\r\n" +
            "                    WHERE   MFIS.AY_KODU = FIS.AY_KODU\r\n" +
            "                    AND     MFIS.YIL_KODU = FIS.YIL_KODU\r\n" +
            "                    AND     MFIS.FISNO   = FIS.FISNO\r\n" +
            "                    AND     MFIS.SIRA    = FIS.SIRA\r\n" +
            "                    )\r\n" +
            "            WHERE  MFIS.TARIH BETWEEN @STARTDATE AND :ENDDATE\r\n" +
            "            AND    MFIS.YIL_KODU=:YIL_KODU\r\n" +
            "            AND    MFIS.AY_KODU=:AY_KODU";
        /// <summary>
        /// These four statements turn every trigger on TBLMUHFIS and TBLMUHMAS off and back on, for
        /// the whole table and for all sessions, not just the caller's. Each Disable needs its
        /// matching Enable after the numbering updates, including when an update fails, or the
        /// table keeps running without triggers. In Oracle these are DDL statements, so each one
        /// commits any open transaction on the session.
        /// </summary>
        public static readonly string DisableTriggersOnMuhFisOra = "ALTER TABLE TBLMUHFIS DISABLE ALL TRIGGERS";
        public static readonly string EnableTriggersOnMuhFisOra = "ALTER TABLE TBLMUHFIS ENABLE ALL TRIGGERS";
        public static readonly string DisableTriggersOnMuhMasOra = "ALTER TABLE TBLMUHMAS DISABLE ALL TRIGGERS";
        public static readonly string EnableTriggersOnMuhMasOra = "ALTER TABLE TBLMUHMAS ENABLE ALL TRIGGERS";

        /// <summary>
        /// Reads the journal lines to be written out, one row per MUHFIS line. The main account is
        /// HES_KOD up to the first dash: for '120-01-001' INSTR gives 4, SUBSTR(...,0,3) yields
        /// '120', and that MUPLAN row must have AGM 'A'. A code with no dash yields no prefix, so
        /// the inner join drops the line. EDEFTER_SIRA uses the same order as the ORDER BY and is
        /// computed after the WHERE filters. Numbering therefore starts at 1 for the rows that
        /// pass, even when STARTYEVNO begins mid-month, and it can differ from the EDEFTER_SIRA
        /// column stored by SetEdefterSiraOra.
        /// </summary>
        public static readonly string GetDefterDataForXmlOra = "SELECT\r\n" +
                "                    MUHFIS.YIL_KODU YIL_KODU,\r\n" +
                "                    MUHFIS.AY_KODU AY_KODU,\r\n" +
                "                    MUHFIS.FISNO,\r\n" +
                "                    MUHFIS.SIRA,\r\n" +
                "                    MUHFIS.HES_KOD,\r\n" +
                "                    MUHFIS.TARIH,\r\n" +
                "                    MUHFIS.BA,\r\n" +
                "                    MUHFIS.ACIKLAMA, \r\n" +
                "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n" +
                "                    MUHFIS.REF_KOD,\r\n" +
                "                    MUHFIS.PROJE_KODU,\r\n" +
                "                    MUHFIS.KAYITYAPANKUL,\r\n" +
                "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n" +
                "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n" +
                "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n" +
                "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                "                    NVL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n" +
                "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n" +
                "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n" +
                "                    MUHMAS.RES_YEVM_NO,\r\n" +
                "                    MUHMAS.MASACIK1,\r\n" +
                "                    ROW_NUMBER() OVER (ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n" +
                "                    --FISEK.AYSIRA EDEFTER_SIRA,\r\n" +
                "                    FISEK.BELGE_TIPI DOCTYPE,\r\n" +
                "                    FISEK.BELGE_NO DOCNO,\r\n" +
                "                    FISEK.TARIH DOCDATE,\r\n" +
                "                    FISEK.S_YEDEK1,\r\n" +
                "\t\t\t\t\tDOV.CURRENCYCODE,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n" +
                "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n" +
                "                    MUHFIS.RES_YEVM_NO_ENV\r\n" +
                "                    FROM MUHFIS MUHFIS\r\n" +
                "                    LEFT JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                "                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                "                    LEFT OUTER JOIN DORLEVEL.TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n" +
                "                    WHERE\r\n" +
                "                    MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                "                    AND MUHMAS.RES_YEVM_NO>=:STARTYEVNO AND MUHMAS.RES_YEVM_NO<=:ENDYEVNO\r\n" +
                "                    ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// Returns the same rows as GetDefterDataForXmlOra, but FISTIP is folded into MUH_FISTIP.
        /// 'A' and 'K' stay as they are, and any other value, including NULL, becomes 'H'. Both
        /// EDEFTER_SIRA and the final order sort on that letter first, which puts every 'A' voucher
        /// first, then 'H', then 'K'. So a 'K' line dated day 1 still follows an 'H' line dated day
        /// 30, and its number is higher.
        /// </summary>
        public static readonly string GetDefterDataForXmlSortOra = "SELECT\r\n" +
                "                    MUHFIS.YIL_KODU YIL_KODU,\r\n" +
                "                    MUHFIS.AY_KODU AY_KODU,\r\n" +
                "                    MUHFIS.FISNO,\r\n" +
                "                    MUHFIS.SIRA,\r\n" +
                "                    MUHFIS.HES_KOD,\r\n" +
                "                    MUHFIS.TARIH,\r\n" +
                "                    MUHFIS.BA,\r\n" +
                "                    MUHFIS.ACIKLAMA, \r\n" +
                "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n" +
                "                    MUHFIS.REF_KOD,\r\n" +
                "                    MUHFIS.PROJE_KODU,\r\n" +
                "                    MUHFIS.KAYITYAPANKUL,\r\n" +
                "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n" +
                "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n" +
                "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n" +
                "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                "                    NVL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n" +
                "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n" +
                "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n" +
                "                    MUHMAS.RES_YEVM_NO,\r\n" +
                "                    MUHMAS.MASACIK1,\r\n" +
                "                    CASE WHEN FISTIP='A' THEN FISTIP  WHEN FISTIP='K' THEN FISTIP ELSE 'H' END MUH_FISTIP,\r\n" +
                "                    ROW_NUMBER() OVER (ORDER BY CASE WHEN FISTIP='A' THEN FISTIP  WHEN FISTIP='K' THEN FISTIP ELSE 'H' END, MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n" +
                "                    --FISEK.AYSIRA EDEFTER_SIRA,\r\n" +
                "                    FISEK.BELGE_TIPI DOCTYPE,\r\n" +
                "                    FISEK.BELGE_NO DOCNO,\r\n" +
                "                    FISEK.TARIH DOCDATE,\r\n" +
                "                    FISEK.S_YEDEK1,\r\n" +
                "\t\t\t\t\tDOV.CURRENCYCODE,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n" +
                "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n" +
                "                    MUHFIS.RES_YEVM_NO_ENV\r\n" +
                "                    FROM MUHFIS MUHFIS\r\n" +
                "                    LEFT JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                "                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                "                    LEFT OUTER JOIN DORLEVEL.TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n" +
                "                    WHERE\r\n" +
                "                    MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                "                    AND MUHMAS.RES_YEVM_NO>=:STARTYEVNO AND MUHMAS.RES_YEVM_NO<=:ENDYEVNO\r\n" +
                "                    ORDER BY MUH_FISTIP, MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// Reads the lines of one voucher type, passed as FISTIP and compared with MUHMAS.FISTIP,
        /// whose main account is in the fixed code list. There is no RES_YEVM_NO range here, so
        /// vouchers without a number are included. EDEFTER_SIRA puts the main account right after
        /// date and voucher number, so within one voucher all lines of one main account sit
        /// together before BA and the full code decide. The result is ordered by MUH_FISTIP first,
        /// then the same keys.
        /// </summary>
        public static readonly string GetDefterEnvanterDataForXmlOra = "SELECT\r\n" +
                "                    MUHFIS.YIL_KODU YIL_KODU,\r\n" +
                "                    MUHFIS.AY_KODU AY_KODU,\r\n" +
                "                    MUHFIS.FISNO,\r\n" +
                "                    MUHFIS.SIRA,\r\n" +
                "                    MUHFIS.HES_KOD,\r\n" +
                "                    MUHFIS.TARIH,\r\n" +
                "                    MUHFIS.BA,\r\n" +
                "                    MUHFIS.ACIKLAMA, \r\n" +
                "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n" +
                "                    MUHFIS.REF_KOD,\r\n" +
                "                    MUHFIS.PROJE_KODU,\r\n" +
                "                    MUHFIS.KAYITYAPANKUL,\r\n" +
                "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n" +
                "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n" +
                "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n" +
                "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                "                    NVL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n" +
                "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n" +
                "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n" +
                "                    MUHMAS.RES_YEVM_NO,\r\n" +
                "                    MUHMAS.MASACIK1,\r\n" +
                "                    CASE WHEN FISTIP='A' THEN FISTIP  WHEN FISTIP='K' THEN FISTIP ELSE 'H' END MUH_FISTIP,\r\n" +
                "                    ROW_NUMBER() OVER (ORDER BY MUHFIS.TARIH, MUHFIS.FISNO, ANAMUPLAN.HESAP_KODU, MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n" +
                "                    --FISEK.AYSIRA EDEFTER_SIRA,\r\n" +
                "                    FISEK.BELGE_TIPI DOCTYPE,\r\n" +
                "                    FISEK.BELGE_NO DOCNO,\r\n" +
                "                    FISEK.TARIH DOCDATE,\r\n" +
                "                    FISEK.S_YEDEK1,\r\n" +
                "\t\t\t\t\tDOV.CURRENCYCODE,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n" +
                "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n" +
                "                    MUHFIS.RES_YEVM_NO_ENV\r\n" +
                "                    FROM MUHFIS MUHFIS\r\n" +
                "                    LEFT JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                "                    INNER JOIN MUPLAN ANAMUPLAN ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                "                    LEFT OUTER JOIN DORLEVEL.TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n" +
                "                    WHERE\r\n" +
                "                    MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                "                    AND MUHMAS.FISTIP=:FISTIP\r\n" +
                "                    AND ANAMUPLAN.HESAP_KODU IN ('100','101','102','108','110','120','121','150','151','152','153','157','221','253','254','255','256','320','321')\r\n" +
                "                    ORDER BY MUH_FISTIP, MUHFIS.TARIH, MUHFIS.FISNO, ANAMUPLAN.HESAP_KODU, MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// Same query as GetDefterDataForXmlOra, but every source is a TBL-prefixed table:
        /// TBLMUHFIS, TBLMUHFISEK, TBLMUPLAN and TBLMUHMAS. TBLMUHFIS and TBLMUHMAS are the tables
        /// the numbering updates write. A change to the column list or filters of one form has to
        /// be repeated in the other for the two outputs to stay alike.
        /// </summary>
        public static readonly string GetDefterDataForXmlOraFromTbl = "SELECT\r\n" +
                "                    MUHFIS.YIL_KODU YIL_KODU,\r\n" +
                "                    MUHFIS.AY_KODU AY_KODU,\r\n" +
                "                    MUHFIS.FISNO,\r\n" +
                "                    MUHFIS.SIRA,\r\n" +
                "                    MUHFIS.HES_KOD,\r\n" +
                "                    MUHFIS.TARIH,\r\n" +
                "                    MUHFIS.BA,\r\n" +
                "                    MUHFIS.ACIKLAMA, \r\n" +
                "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n" +
                "                    MUHFIS.REF_KOD,\r\n" +
                "                    MUHFIS.PROJE_KODU,\r\n" +
                "                    MUHFIS.KAYITYAPANKUL,\r\n" +
                "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n" +
                "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n" +
                "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n" +
                "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                "                    NVL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n" +
                "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n" +
                "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n" +
                "                    MUHMAS.RES_YEVM_NO,\r\n" +
                "                    MUHMAS.MASACIK1,\r\n" +
                "                    ROW_NUMBER() OVER (ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n" +
                "                    --FISEK.AYSIRA EDEFTER_SIRA,\r\n" +
                "                    FISEK.BELGE_TIPI DOCTYPE,\r\n" +
                "                    FISEK.BELGE_NO DOCNO,\r\n" +
                "                    FISEK.TARIH DOCDATE,\r\n" +
                "                    FISEK.S_YEDEK1,\r\n" +
                "\t\t\t\t\tDOV.CURRENCYCODE,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n" +
                "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n" +
                "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n" +
                "                    MUHFIS.RES_YEVM_NO_ENV\r\n" +
                "                    FROM TBLMUHFIS MUHFIS\r\n" +
                "                    LEFT JOIN TBLMUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                "                    INNER JOIN TBLMUPLAN ANAMUPLAN\r\n" +
                "                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                "                    INNER JOIN TBLMUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                "                    INNER JOIN TBLMUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                "                    LEFT OUTER JOIN DORLEVEL.TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n" +
                "                    WHERE\r\n" +
                "                    MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                "                    AND MUHMAS.RES_YEVM_NO>=:STARTYEVNO AND MUHMAS.RES_YEVM_NO<=:ENDYEVNO\r\n" +
                "                    ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// Counts the qualifying lines per date and voucher number. It applies the same date,
        /// amount and branch filters as the journal reads, but no RES_YEVM_NO range and no currency
        /// join. Three lines of voucher 12 on one day give one row with GROUPCOUNT 3. The ORDER BY
        /// names only the date, so rows that share a date come back in no fixed voucher order.
        /// </summary>
        public static readonly string GetGroupedDataOra = "SELECT \r\n" +
                "                    COUNT(*) GROUPCOUNT,MUHFIS.TARIH GROUPDATE,MUHMAS.RES_YEVM_NO\r\n" +
                "                    FROM MUHFIS MUHFIS\r\n" +
                "                    LEFT JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                "                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                "                    WHERE\r\n" +
                "                    MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                "                    GROUP BY MUHFIS.TARIH,MUHMAS.RES_YEVM_NO ORDER BY MUHFIS.TARIH";

        /// <summary>
        /// Lists every main account (the MUPLAN rows with AGM 'A') with its name, sorted by code.
        /// DISTINCT applies to the code and name together, so a code stored with two different
        /// names returns two rows. The list does not depend on any journal period.
        /// </summary>
        public static readonly string GetGroupedAccInfoOra = "SELECT \r\n" +
                    "                    DISTINCT ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                    "\t\t\t\t\tANAMUPLAN.HS_ADI ANA_HES_AD\r\n" +
                    "                    FROM MUPLAN ANAMUPLAN\r\n" +
                    "                    WHERE ANAMUPLAN.AGM='A'\r\n" +
                    "                    ORDER BY ANAMUPLAN.HESAP_KODU";

        /// <summary>
        /// Like GetGroupedDataOra, but limited to one MUHMAS.FISTIP and grouped by the line's own
        /// RES_YEVM_NO_ENV instead of the header number. Rows are ordered by date and then that
        /// number. Each row gives how many lines share one date and one RES_YEVM_NO_ENV value.
        /// </summary>
        public static readonly string GetGroupedDataEnvanterOra = "SELECT \r\n" +
                "                    COUNT(*) GROUPCOUNT,MUHFIS.TARIH GROUPDATE,MUHFIS.RES_YEVM_NO_ENV\r\n" +
                "                    FROM MUHFIS MUHFIS\r\n" +
                "                    LEFT JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                "                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                "                    WHERE\r\n" +
                "                    MUHMAS.FISTIP=:FISTIP AND MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                "                    GROUP BY MUHFIS.TARIH,MUHFIS.RES_YEVM_NO_ENV ORDER BY MUHFIS.TARIH,MUHFIS.RES_YEVM_NO_ENV";

        /// <summary>
        /// Looks up PROCESSID values in NETSESSION. The table name is unqualified, so it resolves
        /// in the session's current schema. :PID is a LIKE pattern, so a value containing % or _
        /// can match more than one id.
        /// </summary>
        public static readonly string GetProcessIdOra = "SELECT PROCESSID FROM NETSESSION WHERE PROCESSID LIKE :PID";

        /// <summary>
        /// Holds only the name of the DBMS_SESSION.SET_IDENTIFIER procedure, not a statement. It
        /// has to be run as a stored procedure call with the identifier passed as its argument. The
        /// identifier tags the Oracle session until it is changed or the session ends.
        /// </summary>
        public static readonly string SetSessionIdentifierOra = "DBMS_SESSION.SET_IDENTIFIER";

        /// <summary>
        /// Sets the schema used to resolve unqualified names such as MUHFIS, MUHMAS, MUPLAN and
        /// NETSESSION in the other Oracle texts. Names written as DORLEVEL.x are not affected.
        /// </summary>
        public static readonly string AlterSessionOra = "ALTER SESSION SET CURRENT_SCHEMA=:SCHEMA";

        /// <summary>
        /// Widens S_YEDEK2 of DORLEVEL.TBLEDEFTER to a VARCHAR2 of 1000. After this has run,
        /// CheckEdefterColumnsOra reports 1000 for the column.
        /// </summary>
        public static readonly string AlterEdefterSYedek2Ora = "ALTER TABLE DORLEVEL.TBLEDEFTER MODIFY S_YEDEK2 VARCHAR2(1000)";

        /// <summary>
        /// Returns DATA_LENGTH of DORLEVEL.TBLEDEFTER.S_YEDEK2 as text through TO_CHAR, so a reader
        /// compares strings such as '1000' rather than numbers. No row comes back when the column
        /// is absent or not visible to the user.
        /// </summary>
        public static readonly string CheckEdefterColumnsOra = "SELECT TO_CHAR(DATA_LENGTH) CTYPE from ALL_TAB_COLUMNS WHERE table_name='TBLEDEFTER' AND COLUMN_NAME='S_YEDEK2' AND OWNER='DORLEVEL'";

        /// <summary>
        /// Adds ARSVDRM, the first of three archive status groups, each made of a DRM, a SRVDRM and
        /// a SRVDRMACK column. The numeric columns are NUMBER(10,0) here but tinyint in the SQL
        /// Server texts. Adding a column that already exists fails, so the count from
        /// CheckArchiveColumnsOra shows which ones are still needed.
        /// </summary>
        public static readonly string AlterCreateEdefterARSVDRMOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD ARSVDRM NUMBER(10,0)";

        public static readonly string AlterCreateEdefterARSVSRVDRMOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD ARSVSRVDRM NUMBER(10,0)";

        public static readonly string AlterCreateEdefterARSVSRVDRMACKOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD ARSVSRVDRMACK varchar (250)";

        /// <summary>
        /// Starts the BERAT group of archive columns. GetArchivedLedgers and AddArchiveQueue read
        /// or reset all three groups, so every group must exist before either of them runs.
        /// </summary>
        public static readonly string AlterCreateEdefterBERATARSVDRMOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD BERATARSVDRM NUMBER(10,0)";

        public static readonly string AlterCreateEdefterBERATARSVSRVDRMOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD BERATARSVSRVDRM NUMBER(10,0)";

        public static readonly string AlterCreateEdefterBERATARSVSRVDRMACKOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD BERATARSVSRVDRMACK varchar (250)";

        /// <summary>
        /// Starts the OBERAT group, which completes the nine columns that CheckArchiveColumnsOra
        /// counts. Only a count of 9 means every archive column is in place.
        /// </summary>
        public static readonly string AlterCreateEdefterOBERATARSVDRMOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD OBERATARSVDRM NUMBER(10,0)";

        public static readonly string AlterCreateEdefterOBERATARSVSRVDRMOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD OBERATARSVSRVDRM NUMBER(10,0)";

        public static readonly string AlterCreateEdefterOBERATARSVSRVDRMACKOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD OBERATARSVSRVDRMACK varchar (250)";

        /// <summary>
        /// Adds SUBELERDAHIL as NUMBER(3,0). CheckEdefterSubeDahilColumnOra returns 0 before this
        /// runs and 1 after.
        /// </summary>
        public static readonly string AlterCreateEdefterSubeDahilOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD SUBELERDAHIL NUMBER(3,0)";

        /// <summary>
        /// Adds the one-character ENVANTERDEFTERTIP, which GetCreatedDefters, InsertEdefterData and
        /// other TBLEDEFTER texts name explicitly.
        /// </summary>
        public static readonly string AlterCreateEnvanterDefterTipOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD ENVANTERDEFTERTIP CHAR(1)";
        
        /// <summary>
        /// Counts matching rows in ALL_TAB_COLUMNS. That view lists only columns the current user
        /// can see, so 0 can also mean the user has no access to DORLEVEL.TBLEDEFTER. A result of 1
        /// means the column exists.
        /// </summary>
        public static readonly string CheckEdefterSubeDahilColumnOra = "SELECT COUNT(*) FROM ALL_TAB_COLUMNS WHERE TABLE_NAME='TBLEDEFTER' AND OWNER='DORLEVEL' AND COLUMN_NAME='SUBELERDAHIL'";

        /// <summary>
        /// Same presence test for ENVANTERDEFTERTIP: 0 before AlterCreateEnvanterDefterTipOra runs,
        /// 1 after.
        /// </summary>
        public static readonly string CheckEnvanterDefterTipColumnOra = "SELECT COUNT(*) FROM ALL_TAB_COLUMNS WHERE TABLE_NAME='TBLEDEFTER' AND OWNER='DORLEVEL' AND COLUMN_NAME='ENVANTERDEFTERTIP'";

        /// <summary>
        /// Returns 0 or 1 for DORLEVEL.TBLEDEFTERLOG, counting only tables visible to the current
        /// user; 0 means CreateLogTableOra is needed.
        /// </summary>
        public static readonly string CheckLogTableOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLEDEFTERLOG' AND OWNER='DORLEVEL'";

        /// <summary>
        /// Creates the Oracle log table. TIME_STAMP carries a unique constraint, so a second row
        /// with the same stamp fails on insert. InsertLog names exactly the NOT NULL columns and
        /// leaves the *_YEDEK columns null. Oracle stores an empty string as NULL, so an empty
        /// ACIKLAMA is rejected by its NOT NULL rule.
        /// </summary>
        public static readonly string CreateLogTableOra = @"CREATE TABLE DORLEVEL.TBLEDEFTERLOG
            (
                CONSTRAINT TBLEDEFTERLOG_UKEY UNIQUE (TIME_STAMP),
                TIME_STAMP NUMBER(19) NOT NULL,
                SIRKET VARCHAR2(30) NOT NULL,
                ISLETME_KODU NUMBER(5) NOT NULL ,
                SUBE_KODU NUMBER(5) NOT NULL,
                AY_KODU NUMBER(5) NOT NULL,
                YIL_KODU NUMBER(5) NOT NULL,
                TIP NUMBER(3) NOT NULL,
                VKNTCKN VARCHAR2(15) NOT NULL,
                ACIKLAMA VARCHAR2(4000) NOT NULL,
                KAYIT_LOGINNAME VARCHAR2(100) NOT NULL,
                KAYIT_PCNAME VARCHAR2(100) NOT NULL,
                KAYIT_TARIHI DATE NOT NULL,
                C_YEDEK1 CHAR(1) ,
                C_YEDEK2 CHAR(1) ,
                D_YEDEK1 DATE NULL ,
                D_YEDEK2 DATE NULL ,
                F_YEDEK1 NUMBER(28, 8) NULL ,
                F_YEDEK2 NUMBER(28, 8) NULL ,
                I_YEDEK1 NUMBER NULL ,
                I_YEDEK2 NUMBER NULL ,
                S_YEDEK1 VARCHAR2(50) ,
                S_YEDEK2 VARCHAR2(50)
            )
        ";

        /// <summary>
        /// Presence test for DORLEVEL.TBLRESTCALLLOG, returning 0 or 1 among tables visible to the
        /// current user.
        /// </summary>
        public static readonly string CheckRestLogTableOra = "SELECT COUNT(*) FROM ALL_TABLES WHERE TABLE_NAME='TBLRESTCALLLOG' AND OWNER='DORLEVEL'";

        /// <summary>
        /// Creates the REST call log. The request text and the JSON bodies go into CLOB columns so
        /// long payloads fit, and SUCCESS is a one-digit number. As in the log table, TIME_STAMP
        /// must be unique, so two calls logged with the same stamp collide. InsertRestLog names
        /// every NOT NULL column, CALLDATE included.
        /// </summary>
        public static readonly string CreateRestLogTableOra = @"CREATE TABLE DORLEVEL.TBLRESTCALLLOG
            (
                CONSTRAINT TBLRESTCALLLOG_UKEY UNIQUE (TIME_STAMP),
                TIME_STAMP NUMBER(19) NOT NULL,
                SIRKET VARCHAR2(30) NOT NULL,
                ISLETME_KODU NUMBER(5) NOT NULL ,
                SUBE_KODU NUMBER(5) NOT NULL,
                AY_KODU NUMBER(5) NOT NULL,
                YIL_KODU NUMBER(5) NOT NULL,
                TIP NUMBER(3) NOT NULL,
                VKNTCKN VARCHAR2(15) NOT NULL,
                CALLDATE DATE NOT NULL,
                REQUESTURL VARCHAR2(1000),
                REQUESTCURL CLOB,
                REQUESTJSON CLOB,
                RESPONSEJSON CLOB,
                SUCCESS NUMBER(1),
                ERRORSTR CLOB,
                KAYIT_LOGINNAME VARCHAR2(100) NOT NULL,
                KAYIT_PCNAME VARCHAR2(100) NOT NULL,
                KAYIT_TARIHI DATE NOT NULL,
                C_YEDEK1 CHAR(1) ,
                C_YEDEK2 CHAR(1) ,
                D_YEDEK1 DATE NULL ,
                D_YEDEK2 DATE NULL ,
                F_YEDEK1 NUMBER(28, 8) NULL ,
                F_YEDEK2 NUMBER(28, 8) NULL ,
                I_YEDEK1 NUMBER NULL ,
                I_YEDEK2 NUMBER NULL ,
                S_YEDEK1 VARCHAR2(50) ,
                S_YEDEK2 VARCHAR2(50)
            )
        ";

        /// <summary>
        /// Counts how many of the nine archive columns exist on DORLEVEL.TBLEDEFTER. A result of 9
        /// means all three groups are present and 0 means none; any value in between shows that
        /// only some of the Alter statements have run.
        /// </summary>
        public static readonly string CheckArchiveColumnsOra = @"SELECT COUNT(*)
                FROM all_tab_cols
                WHERE   (column_name = 'ARSVDRM'
                        OR column_name = 'ARSVSRVDRM'
                        OR column_name = 'ARSVSRVDRMACK'
                        OR column_name = 'BERATARSVDRM'
                        OR column_name = 'BERATARSVSRVDRM'
                        OR column_name = 'BERATARSVSRVDRMACK'
                        OR column_name = 'OBERATARSVDRM'
                        OR column_name = 'OBERATARSVSRVDRM'
                        OR column_name = 'OBERATARSVSRVDRMACK')
                AND table_name    = 'TBLEDEFTER'
                AND owner         = 'DORLEVEL'";

        /// <summary>
        /// Totals the numbered lines of the period per main account and BA value, giving the line
        /// count and SUM(TUTAR) for each pair. Example: lines (120, x, 100), (120, x, 50) and (120,
        /// y, 30) give rows (x, 2, 150) and (y, 1, 30) for account 120. RES_YEVM_NO&gt;0 keeps only
        /// vouchers that have been numbered. TUTAR&gt;0 keeps zero and negative lines out of both
        /// the count and the sum.
        /// </summary>
        public static readonly string GetGroupedAccountTotalOra = "SELECT \r\n" +
                   "                    MUHFIS.BA,\r\n" +
                   "                    COUNT(MUHFIS.BA) BA_ISLEM_SAY,\r\n" +
                   "\t\t\t\t\tSUM(MUHFIS.TUTAR) TUTAR,\r\n" +
                   "\t\t\t\t\tANAMUPLAN.HESAP_KODU ANA_HES_KOD\r\n" +
                   "                    FROM MUHFIS MUHFIS\r\n" +
                   "                    LEFT JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                   "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                   "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                   "                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'\r\n" +
                   "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                   "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                   "                    WHERE\r\n" +
                   "                    MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU)\r\n" +
                   "                    AND MUHMAS.RES_YEVM_NO>0\r\n" +
                   "                    GROUP BY ANAMUPLAN.HESAP_KODU,MUHFIS.BA ORDER BY ANA_HES_KOD";
        #region SQL Commands

        /// <summary>
        /// SQL Server form of SetMaddeNoOra with the same ranking, written as UPDATE ... FROM with
        /// an inner join. Headers with no line in the date range therefore keep their current
        /// RES_YEVM_NO instead of becoming NULL. SELECT * in the inner query only feeds the
        /// ranking; the outer select keeps FISNO, YIL_KODU, AY_KODU and the new number RNO.
        /// </summary>
        public static readonly string SetMaddeNoSql = "UPDATE MAS\r\n" +
            "            SET    MAS.RES_YEVM_NO=MFIS.RNO\r\n" +
            "            FROM   TBLMUHMAS MAS INNER JOIN\r\n" +
            "                    (SELECT  FISNO,\r\n" +
            "                            YIL_KODU,\r\n" +
            "                            AY_KODU,\r\n" +
            "                            ROW_NUMBER() OVER (ORDER BY TARIH, FISNO,BA,HES_KOD,SIRA) RNO\r\n" +
            "                    FROM     ( SELECT  *,\r\n" +
            "                                        ROW_NUMBER() OVER (PARTITION BY FISNO ORDER BY MUHF.TARIH, MUHF.FISNO,MUHF.BA,MUHF.HES_KOD,MUHF.SIRA) R\r\n" +
            "                            FROM     TBLMUHFIS MUHF\r\n" +
            "                            WHERE    YIL_KODU=@YIL_KODU\r\n" +
            "                            AND      AY_KODU=@AY_KODU\r\n" +
            "                            AND      TARIH BETWEEN @STARTDATE AND @ENDDATE\r\n" +
            "                            )\r\n" +
            "                            FIS\r\n" +
            "                    WHERE    FIS.R=1\r\n" +
            "                    )\r\n" +
            "                    MFIS\r\n" +
            "            ON MAS.MAS_FISNO   =MFIS.FISNO\r\n" +
            "            AND MAS.YIL_KODU = MFIS.YIL_KODU\r\n" +
            "            AND MAS.AY_KODU = MFIS.AY_KODU";

        /// <summary>
        /// SQL Server form of SetEdefterSiraOra, joining the numbered lines back on year, month,
        /// FISNO and SIRA. The outer WHERE repeats the inner filters, so only lines in the same
        /// range are touched. Each one receives its position in date, voucher, BA, account and SIRA
        /// order.
        /// </summary>
        public static readonly string SetEdefterSiraSql = "UPDATE MFIS\r\n" +
            "            SET    MFIS.EDEFTER_SIRA=FIS.R\r\n" +
            "            FROM   TBLMUHFIS MFIS INNER JOIN\r\n" +
            "                   (SELECT  ROW_NUMBER() OVER (ORDER BY MUHF.TARIH, MUHF.FISNO,MUHF.BA,MUHF.HES_KOD,MUHF.SIRA) R,\r\n" +
            "                            YIL_KODU,\r\n" +
            "                            AY_KODU,\r\n" +
            "                            FISNO,\r\n" +
            "                            SIRA\r\n" +
            "                   FROM     TBLMUHFIS MUHF\r\n" +
            "                   WHERE    MUHF.TARIH BETWEEN @STARTDATE AND @ENDDATE\r\n" +
            "                   AND      MUHF.YIL_KODU=@YIL_KODU\r\n" +
            "                   AND      MUHF.AY_KODU=@AY_KODU\r\n" +
            "                   )\r\n" +
            "                   FIS\r\n" +
            "            ON MFIS.AY_KODU   = FIS.AY_KODU\r\n" +
            "            AND    MFIS.YIL_KODU = FIS.YIL_KODU\r\n" +
            "            AND    MFIS.FISNO = FIS.FISNO\r\n" +
            "            AND    MFIS.SIRA  = FIS.SIRA\r\n" +
            "            WHERE  MFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE\r\n" +
            "            AND    MFIS.YIL_KODU=@YIL_KODU\r\n" +
            "            AND    MFIS.AY_KODU=@AY_KODU";

        /// <summary>
        /// SQL Server spelling of the trigger switches. They act on the whole table for every
        /// connection, so each Disable needs its Enable around the numbering updates, and the
        /// Enable must run on failure too.
        /// </summary>
        public static readonly string DisableTriggersOnMuhFisSql = "ALTER TABLE TBLMUHFIS DISABLE TRIGGER ALL";

        public static readonly string EnableTriggersOnMuhFisSql = "ALTER TABLE TBLMUHFIS ENABLE TRIGGER ALL";

        public static readonly string DisableTriggersOnMuhMasSql = "ALTER TABLE TBLMUHMAS DISABLE TRIGGER ALL";

        public static readonly string EnableTriggersOnMuhMasSql = "ALTER TABLE TBLMUHMAS ENABLE TRIGGER ALL";

        /// <summary>
        /// SQL Server form of GetDefterDataForXmlOra. The main account is SUBSTRING(HES_KOD, 0,
        /// CHARINDEX('-', HES_KOD, 0)): for '120-01-001' CHARINDEX is 4, and a start of 0 with
        /// length 4 returns '120'. A code with no dash gives length 0 and an empty prefix, so the
        /// line is dropped. MUHFISEK is inner-joined here, so a line without a matching MUHFISEK
        /// row is left out; the Oracle form keeps it with null document fields.
        /// </summary>
        public static readonly string GetDefterDataForXmlSql = "SELECT \r\n"+
                    "                    MUHFIS.YIL_KODU YIL_KODU,\r\n"+
                    "                    MUHFIS.AY_KODU AY_KODU,\r\n"+
                    "                    MUHFIS.FISNO,\r\n"+
                    "                    MUHFIS.SIRA,\r\n"+
                    "                    MUHFIS.HES_KOD,\r\n"+
                    "                    MUHFIS.TARIH,\r\n"+
                    "                    MUHFIS.BA,\r\n"+
                    "                    MUHFIS.ACIKLAMA, \r\n"+
                    "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n"+
                    "                    MUHFIS.REF_KOD,\r\n"+
                    "                    MUHFIS.PROJE_KODU,\r\n"+
                    "                    MUHFIS.KAYITYAPANKUL,\r\n"+
                    "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n"+
                    "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n"+
                    "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n"+
                    "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n"+
                    "                    ISNULL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n"+
                    "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n"+
                    "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n"+
                    "                    MUHMAS.RES_YEVM_NO,\r\n"+
                    "                    MUHMAS.MASACIK1,\r\n"+
                    "                    ROW_NUMBER() OVER (ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n"+
                    "                    FISEK.BELGE_TIPI DOCTYPE,\r\n"+
                    "                    FISEK.BELGE_NO DOCNO,\r\n"+
                    "                    FISEK.TARIH DOCDATE,\r\n"+
                    "                    FISEK.S_YEDEK1,\r\n"+
                    "\t\t\t\t\tDOV.CURRENCYCODE,\r\n"+
                    "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n"+
                    "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n"+
                    "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n"+
                    "                    MUHFIS.RES_YEVM_NO_ENV\r\n"+
                    "                    FROM MUHFIS MUHFIS\r\n"+
                    "                    INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n"+
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n"+
                    "                    INNER JOIN MUPLAN ANAMUPLAN\r\n"+
                    "                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n"+
                    "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n"+
                    "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n"+
                    "                    LEFT OUTER JOIN DORLEVEL..TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n"+
                    "                    WHERE\r\n"+
                    "                    MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n"+
                    "                    AND MUHMAS.RES_YEVM_NO>=@STARTYEVNO AND MUHMAS.RES_YEVM_NO<=@ENDYEVNO\r\n"+
                    "                    ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// SQL Server form of the sorted read. MUH_FISTIP folds FISTIP to 'A', 'K' or 'H' and leads
        /// both EDEFTER_SIRA and the final order, so numbering runs through all 'A' vouchers, then
        /// 'H', then 'K'. As in the other SQL Server reads, lines without a MUHFISEK row are not
        /// returned.
        /// </summary>
        public static readonly string GetDefterDataForXmlSortSql = "SELECT \r\n"+
                    "                    MUHFIS.AY_KODU AY_KODU,\r\n"+
                    "                    MUHFIS.FISNO,\r\n"+
                    "                    MUHFIS.SIRA,\r\n"+
                    "                    MUHFIS.HES_KOD,\r\n"+
                    "                    MUHFIS.TARIH,\r\n"+
                    "                    MUHFIS.BA,\r\n"+
                    "                    MUHFIS.ACIKLAMA, \r\n"+
                    "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n"+
                    "                    MUHFIS.REF_KOD,\r\n"+
                    "                    MUHFIS.PROJE_KODU,\r\n"+
                    "                    MUHFIS.KAYITYAPANKUL,\r\n"+
                    "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n"+
                    "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n"+
                    "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n"+
                    "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n"+
                    "                    ISNULL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n"+
                    "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n"+
                    "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n"+
                    "                    MUHMAS.RES_YEVM_NO,\r\n"+
                    "                    MUHMAS.MASACIK1,\r\n"+
                    "                    CASE WHEN FISTIP='A' THEN FISTIP  WHEN FISTIP='K' THEN FISTIP ELSE 'H' END MUH_FISTIP,\r\n"+
                    "                    ROW_NUMBER() OVER (ORDER BY CASE WHEN FISTIP='A' THEN FISTIP  WHEN FISTIP='K' THEN FISTIP ELSE 'H' END, MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n"+
                    "                    FISEK.BELGE_TIPI DOCTYPE,\r\n"+
                    "                    FISEK.BELGE_NO DOCNO,\r\n"+
                    "                    FISEK.TARIH DOCDATE,\r\n"+
                    "                    FISEK.S_YEDEK1,\r\n"+
                    "\t\t\t\t\tDOV.CURRENCYCODE,\r\n"+
                    "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n"+
                    "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n"+
                    "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n"+
                    "                    MUHFIS.RES_YEVM_NO_ENV\r\n"+
                    "                    FROM MUHFIS MUHFIS\r\n"+
                    "                    INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n"+
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n"+
                    "                    INNER JOIN MUPLAN ANAMUPLAN\r\n"+
                    "                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n"+
                    "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n"+
                    "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n"+
                    "                    LEFT OUTER JOIN DORLEVEL..TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n"+
                    "                    WHERE\r\n"+
                    "                    MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n"+
                    "                    AND MUHMAS.RES_YEVM_NO>=@STARTYEVNO AND MUHMAS.RES_YEVM_NO<=@ENDYEVNO\r\n"+
                    "                    ORDER BY MUH_FISTIP, MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// SQL Server form of the envanter read: one MUHMAS.FISTIP, main accounts from the fixed
        /// list, and no RES_YEVM_NO range. Lines are numbered by date, voucher, main account, BA,
        /// code and SIRA. An empty result can come from a FISTIP with no vouchers in the range,
        /// from accounts outside the list, or from lines without a MUHFISEK row.
        /// </summary>
        public static readonly string GetDefterEnvanterDataForXmlSql = "SELECT \r\n" +
                    "                    MUHFIS.YIL_KODU YIL_KODU,\r\n" +
                    "                    MUHFIS.AY_KODU AY_KODU,\r\n" +
                    "                    MUHFIS.FISNO,\r\n" +
                    "                    MUHFIS.SIRA,\r\n" +
                    "                    MUHFIS.HES_KOD,\r\n" +
                    "                    MUHFIS.TARIH,\r\n" +
                    "                    MUHFIS.BA,\r\n" +
                    "                    MUHFIS.ACIKLAMA, \r\n" +
                    "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n" +
                    "                    MUHFIS.REF_KOD,\r\n" +
                    "                    MUHFIS.PROJE_KODU,\r\n" +
                    "                    MUHFIS.KAYITYAPANKUL,\r\n" +
                    "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n" +
                    "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n" +
                    "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n" +
                    "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                    "                    ISNULL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n" +
                    "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n" +
                    "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n" +
                    "                    MUHMAS.RES_YEVM_NO,\r\n" +
                    "                    MUHMAS.MASACIK1,\r\n" +
                    "                    CASE WHEN FISTIP='A' THEN FISTIP  WHEN FISTIP='K' THEN FISTIP ELSE 'H' END MUH_FISTIP,\r\n" +
                    "                    ROW_NUMBER() OVER (ORDER BY MUHFIS.TARIH, MUHFIS.FISNO, ANAMUPLAN.HESAP_KODU, MUHFIS.BA, MUHFIS.HES_KOD, MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n" +
                    "                    FISEK.BELGE_TIPI DOCTYPE,\r\n" +
                    "                    FISEK.BELGE_NO DOCNO,\r\n" +
                    "                    FISEK.TARIH DOCDATE,\r\n" +
                    "                    FISEK.S_YEDEK1,\r\n" +
                    "\t\t\t\t\tDOV.CURRENCYCODE,\r\n" +
                    "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n" +
                    "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n" +
                    "\t\t\t\t\tFISEK.KAYNAKDOVKUR,\r\n" +
                    "                    MUHFIS.RES_YEVM_NO_ENV\r\n" +
                    "                    FROM MUHFIS MUHFIS\r\n" +
                    "                    INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                    "                    INNER JOIN MUPLAN ANAMUPLAN ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n" +
                    "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                    "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                    "                    LEFT OUTER JOIN DORLEVEL..TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n" +
                    "                    WHERE\r\n" +
                    "                    MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n" +
                    "                    AND MUHMAS.FISTIP=@FISTIP\r\n" +
                    "                    AND ANAMUPLAN.HESAP_KODU IN ('100','101','102','108','110','120','121','150','151','152','153','157','221','253','254','255','256','320','321')\r\n" +
                    "                    ORDER BY MUH_FISTIP, MUHFIS.TARIH, MUHFIS.FISNO,ANAMUPLAN.HESAP_KODU, MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// Reads from the TBL-prefixed tables like GetDefterDataForXmlOraFromTbl, joining
        /// TBLMUHFISEK with an inner join. The select list ends at KAYNAKDOVKUR, so RES_YEVM_NO_ENV
        /// is not part of this result.
        /// </summary>
        public static readonly string GetDefterDataForXmlSqlFromTbl = "SELECT \r\n" +
                    "                    MUHFIS.YIL_KODU YIL_KODU,\r\n" +
                    "                    MUHFIS.AY_KODU AY_KODU,\r\n" +
                    "                    MUHFIS.FISNO,\r\n" +
                    "                    MUHFIS.SIRA,\r\n" +
                    "                    MUHFIS.HES_KOD,\r\n" +
                    "                    MUHFIS.TARIH,\r\n" +
                    "                    MUHFIS.BA,\r\n" +
                    "                    MUHFIS.ACIKLAMA, \r\n" +
                    "                    MUHFIS.TUTAR,MUHFIS.MIKTAR,\r\n" +
                    "                    MUHFIS.REF_KOD,\r\n" +
                    "                    MUHFIS.PROJE_KODU,\r\n" +
                    "                    MUHFIS.KAYITYAPANKUL,\r\n" +
                    "                    ANAMUPLAN.HS_ADI AHS_ADI,\r\n" +
                    "                    ANAMUPLAN.HS_YD_ADI AHS_YD_ADI,\r\n" +
                    "                    ANAMUPLAN.OLCU_BIRIM AOLCU_BIRIM,\r\n" +
                    "                    ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                    "                    ISNULL(DETAYMUPLAN.HS_ADI,'MUAVIN HESAP') DHS_ADI,\r\n" +
                    "                    DETAYMUPLAN.HS_YD_ADI DHS_YD_ADI,\r\n" +
                    "                    DETAYMUPLAN.OLCU_BIRIM DHS_OLCU_BIRIM,\r\n" +
                    "                    MUHMAS.RES_YEVM_NO,\r\n" +
                    "                    MUHMAS.MASACIK1,\r\n" +
                    "                    --FISEK.AYSIRA EDEFTER_SIRA,\r\n" +
                    "                    ROW_NUMBER() OVER (ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA) AS EDEFTER_SIRA,\r\n" +
                    "                    FISEK.BELGE_TIPI DOCTYPE,\r\n" +
                    "                    FISEK.BELGE_NO DOCNO,\r\n" +
                    "                    FISEK.TARIH DOCDATE,\r\n" +
                    "                    FISEK.S_YEDEK1,\r\n" +
                    "\t\t\t\t\tDOV.CURRENCYCODE,\r\n" +
                    "\t\t\t\t\tMUHFIS.DOVIZTIP,\r\n" +
                    "\t\t\t\t\tMUHFIS.DOVIZTUT,\r\n" +
                    "\t\t\t\t\tFISEK.KAYNAKDOVKUR\r\n" +
                    "                    FROM TBLMUHFIS MUHFIS\r\n" +
                    "                    INNER JOIN TBLMUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                    "                    INNER JOIN TBLMUPLAN ANAMUPLAN\r\n" +
                    "                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n" +
                    "                    INNER JOIN TBLMUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                    "                    INNER JOIN TBLMUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                    "                    LEFT OUTER JOIN DORLEVEL..TBLEFATDOV DOV ON MUHFIS.DOVIZTIP=DOV.NETSISCURRENCYCODE\r\n" +
                    "                    WHERE\r\n" +
                    "                    MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n" +
                    "                    AND MUHMAS.RES_YEVM_NO>=@STARTYEVNO AND MUHMAS.RES_YEVM_NO<=@ENDYEVNO\r\n" +
                    "                    ORDER BY MUHFIS.TARIH, MUHFIS.FISNO,MUHFIS.BA,MUHFIS.HES_KOD,MUHFIS.SIRA";

        /// <summary>
        /// SQL Server form of the per-day count. It orders by date and then voucher number, so the
        /// rows of one day come back in number order. Lines without a MUHFISEK row are not counted.
        /// </summary>
        public static readonly string GetGroupedDataSql = "SELECT \r\n"+
                    "                    COUNT(*) GROUPCOUNT,MUHFIS.TARIH GROUPDATE,MUHMAS.RES_YEVM_NO\r\n"+
                    "                    FROM MUHFIS MUHFIS\r\n"+
                    "                    INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n"+
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n"+
                    "                    INNER JOIN MUPLAN ANAMUPLAN\r\n"+
                    "                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n"+
                    "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n"+
                    "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n"+
                    "                    WHERE\r\n"+
                    "                    MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n"+
                    "                    GROUP BY MUHFIS.TARIH,MUHMAS.RES_YEVM_NO ORDER BY MUHFIS.TARIH,MUHMAS.RES_YEVM_NO";

        /// <summary>
        /// Same text as GetGroupedAccInfoOra. It uses no engine-specific syntax, and its table name
        /// resolves in the current database or schema.
        /// </summary>
        public static readonly string GetGroupedAccInfoSql = "SELECT \r\n" +
                    "                    DISTINCT ANAMUPLAN.HESAP_KODU ANA_HES_KOD,\r\n" +
                    "\t\t\t\t\tANAMUPLAN.HS_ADI ANA_HES_AD\r\n" +
                    "                    FROM MUPLAN ANAMUPLAN\r\n" +
                    "                    WHERE ANAMUPLAN.AGM='A'\r\n" +
                    "                    ORDER BY ANAMUPLAN.HESAP_KODU";

        /// <summary>
        /// SQL Server per-day count for one FISTIP, grouped by the line's RES_YEVM_NO_ENV. The
        /// ORDER BY names only the date, so rows of the same day come back in no fixed order.
        /// </summary>
        public static readonly string GetGroupedDataEnvanterSql = "SELECT \r\n" +
                    "                    COUNT(*) GROUPCOUNT,MUHFIS.TARIH GROUPDATE,MUHFIS.RES_YEVM_NO_ENV\r\n" +
                    "                    FROM MUHFIS MUHFIS\r\n" +
                    "                    INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                    "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                    "                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n" +
                    "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                    "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                    "                    WHERE\r\n" +
                    "                    MUHMAS.FISTIP=@FISTIP AND MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n" +
                    "                    GROUP BY MUHFIS.TARIH,MUHFIS.RES_YEVM_NO_ENV ORDER BY MUHFIS.TARIH";

        public static readonly string GetSqlSession = "SELECT V$PROCESSID FROM DORLEVEL..NETSESSION WHERE V$PROCESSID LIKE @PROCESSID ";

        /// <summary>
        /// Changes S_YEDEK2 of DORLEVEL..TBLEDEFTER to VARCHAR(1000), the length
        /// CheckEdefterColumnsSql reports afterwards. UploadDefterOnay and
        /// UpdateDefterServiceStatus write this column.
        /// </summary>
        public static readonly string AlterEdefterSYedek2Sql = "ALTER TABLE DORLEVEL..TBLEDEFTER ALTER COLUMN S_YEDEK2 VARCHAR(1000)";

        /// <summary>
        /// Returns max_length of S_YEDEK2, which counts bytes: 1000 for VARCHAR(1000), while an
        /// NVARCHAR column reports twice its character length. No row comes back when the column is
        /// absent.
        /// </summary>
        public static readonly string CheckEdefterColumnsSql = @"SELECT C.max_length CTYPE FROM DORLEVEL.SYS.tables T 
                INNER JOIN DORLEVEL.SYS.columns C ON T.object_id=C.object_id 
                INNER JOIN DORLEVEL.sys.types TY ON TY.system_type_id=C.system_type_id WHERE T.name='TBLEDEFTER' AND C.name='S_YEDEK2'";

        /// <summary>
        /// SQL Server archive columns. The numeric ones are tinyint, so stored values must lie
        /// between 0 and 255, and each ACK column is varchar(250). Adding a column that already
        /// exists raises an error, so the count from CheckArhiveColumnsSql shows which ones are
        /// still needed.
        /// </summary>
        public static readonly string AlterCreateEdefterARSVDRMSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD ARSVDRM tinyint";

        public static readonly string AlterCreateEdefterARSVSRVDRMSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD ARSVSRVDRM tinyint";

        public static readonly string AlterCreateEdefterARSVSRVDRMACKSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD ARSVSRVDRMACK varchar (250)";

        public static readonly string AlterCreateEdefterBERATARSVDRMSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD BERATARSVDRM tinyint";

        public static readonly string AlterCreateEdefterBERATARSVSRVDRMSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD BERATARSVSRVDRM tinyint";

        public static readonly string AlterCreateEdefterBERATARSVSRVDRMACKSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD BERATARSVSRVDRMACK varchar (250)";

        public static readonly string AlterCreateEdefterOBERATARSVDRMSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD OBERATARSVDRM tinyint";

        public static readonly string AlterCreateEdefterOBERATARSVSRVDRMSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD OBERATARSVSRVDRM tinyint";

        public static readonly string AlterCreateEdefterOBERATARSVSRVDRMACKSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD OBERATARSVSRVDRMACK varchar (250)";

        /// <summary>
        /// Adds SUBELERDAHIL as tinyint. InsertEdefterData names this column, so that insert fails
        /// until it exists; CheckEdefterSubeDahilColumnSql returns 1 once it is present.
        /// </summary>
        public static readonly string AlterCreateEdefterSubeDahilSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD SUBELERDAHIL tinyint";

        /// <summary>
        /// Adds ENVANTERDEFTERTIP, which InsertEdefterData, GetCreatedDefters,
        /// CheckForExistingDefters and GetToBeQueriedFiles all name. Each of those fails while the
        /// column is absent.
        /// </summary>
        public static readonly string AlterCreateEnvanterDefterTipSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD ENVANTERDEFTERTIP CHAR(1)";

        /// <summary>
        /// Counts SUBELERDAHIL on tables named TBLEDEFTER in the DORLEVEL database; 0 means
        /// AlterCreateEdefterSubeDahilSql is needed.
        /// </summary>
        public static readonly string CheckEdefterSubeDahilColumnSql = @"SELECT COUNT(*) FROM DORLEVEL.SYS.tables T 
                INNER JOIN DORLEVEL.SYS.columns C ON T.object_id=C.object_id 
                INNER JOIN DORLEVEL.sys.types TY ON TY.system_type_id=C.system_type_id WHERE T.name='TBLEDEFTER' AND C.name='SUBELERDAHIL'";

        /// <summary>
        /// Presence test for ENVANTERDEFTERTIP: 0 before AlterCreateEnvanterDefterTipSql runs, 1
        /// after.
        /// </summary>
        public static readonly string CheckEnvanterDefterTipColumnSql = @"SELECT COUNT(*) FROM DORLEVEL.SYS.tables T 
                INNER JOIN DORLEVEL.SYS.columns C ON T.object_id=C.object_id 
                INNER JOIN DORLEVEL.sys.types TY ON TY.system_type_id=C.system_type_id WHERE T.name='TBLEDEFTER' AND C.name='ENVANTERDEFTERTIP'";

        /// <summary>
        /// The table name is checked in DORLEVEL only; a result of 0 means CreateLogTableSql must
        /// run before any InsertLog.
        /// </summary>
        public static readonly string CheckLogTableSql = "SELECT COUNT(*) FROM DORLEVEL.SYS.TABLES WHERE NAME ='TBLEDEFTERLOG'";

        /// <summary>
        /// SQL Server log table. SMALLINT codes hold values up to 32767 and TIP is TINYINT (0 to
        /// 255), so larger values fail on insert. TIME_STAMP must be unique, so logging twice with
        /// the same stamp makes the second InsertLog fail.
        /// </summary>
        public static readonly string CreateLogTableSql = @"CREATE TABLE DORLEVEL..TBLEDEFTERLOG
            (
                CONSTRAINT TBLEDEFTERLOG_UKEY UNIQUE (TIME_STAMP),
                TIME_STAMP BIGINT NOT NULL,
                SIRKET VARCHAR(30) NOT NULL,
                ISLETME_KODU SMALLINT NOT NULL ,
                SUBE_KODU SMALLINT NOT NULL,
                AY_KODU SMALLINT NOT NULL,
                YIL_KODU SMALLINT NOT NULL,
                TIP TINYINT NOT NULL,
                VKNTCKN VARCHAR(15) NOT NULL,
                ACIKLAMA VARCHAR(4000) NOT NULL,
                KAYIT_LOGINNAME VARCHAR(100) NOT NULL,
                KAYIT_PCNAME VARCHAR(100) NOT NULL,
                KAYIT_TARIHI DATETIME NOT NULL,
                C_YEDEK1 CHAR(1) ,
                C_YEDEK2 CHAR(1) ,
                D_YEDEK1 DATETIME NULL ,
                D_YEDEK2 DATETIME NULL ,
                F_YEDEK1 DECIMAL(28, 8) NULL ,
                F_YEDEK2 DECIMAL(28, 8) NULL ,
                I_YEDEK1 INT NULL ,
                I_YEDEK2 INT NULL ,
                S_YEDEK1 VARCHAR(50) ,
                S_YEDEK2 VARCHAR(50)
            )
        ";

        /// <summary>
        /// Returns 0 or 1 for TBLRESTCALLLOG in DORLEVEL; 0 means CreateRestLogTableSql is needed
        /// before InsertRestLog.
        /// </summary>
        public static readonly string CheckRestLogTableSql = "SELECT COUNT(*) FROM DORLEVEL.SYS.TABLES WHERE NAME ='TBLRESTCALLLOG'";

        /// <summary>
        /// SQL Server REST call log with NVARCHAR(MAX) bodies and a BIT SUCCESS column, which
        /// stores 1 for any nonzero value. TIME_STAMP is unique, so two calls logged with the same
        /// stamp collide.
        /// </summary>
        public static readonly string CreateRestLogTableSql = @"CREATE TABLE DORLEVEL..TBLRESTCALLLOG
            (
                CONSTRAINT TBLRESTCALLLOG_UKEY UNIQUE (TIME_STAMP),
                TIME_STAMP BIGINT NOT NULL,
                SIRKET VARCHAR(30) NOT NULL,
                ISLETME_KODU SMALLINT NOT NULL ,
                SUBE_KODU SMALLINT NOT NULL,
                AY_KODU SMALLINT NOT NULL,
                YIL_KODU SMALLINT NOT NULL,
                TIP TINYINT NOT NULL,
                VKNTCKN VARCHAR(15) NOT NULL,
                CALLDATE DATETIME NOT NULL,
                REQUESTURL NVARCHAR(1000),
                REQUESTCURL NVARCHAR(MAX),
                REQUESTJSON NVARCHAR(MAX),
                RESPONSEJSON NVARCHAR(MAX),
                SUCCESS BIT,
                ERRORSTR NVARCHAR(MAX),
                KAYIT_LOGINNAME VARCHAR(100) NOT NULL,
                KAYIT_PCNAME VARCHAR(100) NOT NULL,
                KAYIT_TARIHI DATETIME NOT NULL,
                C_YEDEK1 CHAR(1) ,
                C_YEDEK2 CHAR(1) ,
                D_YEDEK1 DATETIME NULL ,
                D_YEDEK2 DATETIME NULL ,
                F_YEDEK1 DECIMAL(28, 8) NULL ,
                F_YEDEK2 DECIMAL(28, 8) NULL ,
                I_YEDEK1 INT NULL ,
                I_YEDEK2 INT NULL ,
                S_YEDEK1 VARCHAR(50) ,
                S_YEDEK2 VARCHAR(50)
            )
        ";

        /// <summary>
        /// Counts the nine archive columns on TBLEDEFTER in DORLEVEL. A result of 9 means every
        /// group exists and 0 means none; a value in between shows a partial set.
        /// </summary>
        public static readonly string CheckArhiveColumnsSql = @"
            SELECT  COUNT(*)
            FROM    DORLEVEL.sys.tables T
            INNER JOIN DORLEVEL.sys.columns C ON T.object_id = C.object_id
            WHERE   T.name = 'TBLEDEFTER'
            AND ( C.name = 'ARSVDRM'
              OR C.name = 'ARSVSRVDRM'
              OR C.name = 'ARSVSRVDRMACK'
              OR C.name = 'BERATARSVDRM'
              OR C.name = 'BERATARSVSRVDRM'
              OR C.name = 'BERATARSVSRVDRMACK'
              OR C.name = 'OBERATARSVDRM'
              OR C.name = 'OBERATARSVSRVDRM'
              OR C.name = 'OBERATARSVSRVDRMACK'
            )";

        /// <summary>
        /// SQL Server form of GetGroupedAccountTotalOra: one row per main account and BA value,
        /// with line count and amount sum over numbered vouchers. Lines without a MUHFISEK row drop
        /// out of both.
        /// </summary>
        public static readonly string GetGroupedAccountTotalSql = "SELECT \r\n" +
                    "                    MUHFIS.BA,\r\n" +
                    "                    COUNT(MUHFIS.BA) BA_ISLEM_SAY,\r\n" +
                    "\t\t\t\t\tSUM(MUHFIS.TUTAR) TUTAR,\r\n" +
                    "\t\t\t\t\tANAMUPLAN.HESAP_KODU ANA_HES_KOD\r\n" +
                    "                    FROM MUHFIS MUHFIS\r\n" +
                    "                    INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND \r\n" +
                    "                    MUHFIS.SIRA=FISEK.MUHSIRA\r\n" +
                    "                    INNER JOIN MUPLAN ANAMUPLAN\r\n" +
                    "                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'\r\n" +
                    "                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD\r\n" +
                    "                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO\r\n" +
                    "                    WHERE\r\n" +
                    "                    MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU)\r\n" +
                    "                    AND MUHMAS.RES_YEVM_NO>0    \r\n" +
                    "                    GROUP BY ANAMUPLAN.HESAP_KODU,MUHFIS.BA ORDER BY ANA_HES_KOD";

        public static readonly string GetCreatedDefters = @"SELECT INCKEYNO,SIRKET,ISLETME_KODU,SUBE_KODU,AY_KODU,YIL_KODU,TIP,DURUM,DEFTER_DOSYAADI,BERAT_DOSYAADI,KAYIT_TARIHI,ONAY_TARIHI,
            ONAY_LOGINNAME,ONAY_PCNAME,I_YEDEK2,S_YEDEK2,F_YEDEK1,I_YEDEK1,D_YEDEK1,D_YEDEK2,S_YEDEK1,F_YEDEK2,F_YEDEK3,S_YEDEK3,I_YEDEK3,MUHURLEMETIP,ENVANTERDEFTERTIP
            FROM DORLEVEL..TBLEDEFTER 
            WHERE 
            SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
            AND SUBE_KODU=@SUBE_KODU AND
            YIL_KODU=@YIL_KODU AND 
            (@AY_KODU=-1 OR AY_KODU=@AY_KODU) AND
            (@TIP=-1 OR TIP=@TIP)
            ORDER BY KAYIT_TARIHI DESC";

        /// <summary>
        /// Selects ledgers across a period that may span two years by encoding each row as
        /// YIL_KODU*100+AY_KODU. Year 10 month 7 becomes 1007, so STARTS 1007 with ENDS 1106 covers
        /// months 7 to 12 of year 10 and months 1 to 6 of year 11. The encoding holds only while
        /// AY_KODU stays below 100. TIP -1 again means every type.
        /// </summary>
        public static readonly string GetCreatedDeftersInFiscal = @"SELECT INCKEYNO,SIRKET,ISLETME_KODU,SUBE_KODU,AY_KODU,YIL_KODU,TIP,DURUM,DEFTER_DOSYAADI,BERAT_DOSYAADI,KAYIT_TARIHI,ONAY_TARIHI,
            ONAY_LOGINNAME,ONAY_PCNAME,I_YEDEK2,S_YEDEK2,F_YEDEK1,I_YEDEK1,D_YEDEK1,D_YEDEK2,S_YEDEK1,F_YEDEK2,F_YEDEK3,S_YEDEK3,I_YEDEK3,MUHURLEMETIP,ENVANTERDEFTERTIP
            FROM DORLEVEL..TBLEDEFTER 
            WHERE 
            SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
            AND SUBE_KODU=@SUBE_KODU AND
            (YIL_KODU*100+AY_KODU)>=@STARTS AND (YIL_KODU*100+AY_KODU)<=@ENDS
            AND (@TIP=-1 OR TIP=@TIP)
            ORDER BY KAYIT_TARIHI DESC";

        /// <summary>
        /// Reads ledger rows by key, with the same columns as GetCreatedDefters; an unknown
        /// INCKEYNO returns no row.
        /// </summary>
        public static readonly string GetDefterByInckeyNo = @"SELECT INCKEYNO,SIRKET,ISLETME_KODU,SUBE_KODU,AY_KODU,YIL_KODU,TIP,DURUM,DEFTER_DOSYAADI,BERAT_DOSYAADI,KAYIT_TARIHI,ONAY_TARIHI,
            ONAY_LOGINNAME,ONAY_PCNAME,I_YEDEK2,S_YEDEK2,F_YEDEK1,I_YEDEK1,D_YEDEK1,D_YEDEK2,S_YEDEK1,F_YEDEK2,F_YEDEK3,S_YEDEK3,I_YEDEK3,MUHURLEMETIP,ENVANTERDEFTERTIP
            FROM DORLEVEL..TBLEDEFTER 
            WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Despite its name, this is a SELECT of PROCESSID values with the same text as
        /// GetProcessIdOra; it sets no identifier itself.
        /// </summary>
        public static readonly string SetOracleClientIdentifier = "SELECT PROCESSID FROM NETSESSION WHERE PROCESSID LIKE :PID";

        /// <summary>
        /// Reads SIRKETYILI for one company from DORLEVEL..SIRKETLER30; an unknown company returns
        /// no row.
        /// </summary>
        public static readonly string GetCurrentCompanyYear = "SELECT SIRKETYILI FROM DORLEVEL..SIRKETLER30 WHERE SIRKET=@SIRKET";

        /// <summary>
        /// Stores a new ledger row. INCKEYNO, the ONAY_* fields, I_YEDEK2 and S_YEDEK2 are not
        /// listed, so they take the table's own values until later updates fill them. SUBELERDAHIL,
        /// MUHURLEMETIP and ENVANTERDEFTERTIP must exist first; the AlterCreate texts for those
        /// columns add them. Each parameter carries its column's name, and the VALUES list follows
        /// the column list position by position.
        /// </summary>
        public static readonly string InsertEdefterData = @"INSERT INTO DORLEVEL..TBLEDEFTER (SIRKET,
                                                    ISLETME_KODU,
                                                    SUBE_KODU,
                                                    AY_KODU,
                                                    YIL_KODU,
                                                    TIP,
                                                    DEFTERXML,
                                                    DEFTER_DOSYAADI,
                                                    BERATXML,
                                                    BERAT_DOSYAADI,
                                                    DURUM,
                                                    PRGVERSION,
                                                    KAYIT_LOGINNAME,
                                                    KAYIT_PCNAME,
                                                    KAYIT_TARIHI,D_YEDEK1,D_YEDEK2,S_YEDEK1,I_YEDEK1,F_YEDEK1,F_YEDEK2,F_YEDEK3,S_YEDEK3,I_YEDEK3,SUBELERDAHIL,MUHURLEMETIP,ENVANTERDEFTERTIP) VALUES (@SIRKET,
                                                    @ISLETME_KODU,
                                                    @SUBE_KODU,
                                                    @AY_KODU,
                                                    @YIL_KODU,
                                                    @TIP,
                                                    @DEFTERXML,
                                                    @DEFTER_DOSYAADI,
                                                    @BERATXML,
                                                    @BERAT_DOSYAADI,
                                                    @DURUM,
                                                    @PRGVERSION,
                                                    @KAYIT_LOGINNAME,
                                                    @KAYIT_PCNAME,
                                                    @KAYIT_TARIHI,
                                                    @D_YEDEK1,
                                                    @D_YEDEK2,
                                                    @S_YEDEK1,
                                                    @I_YEDEK1,
                                                    @F_YEDEK1,
                                                    @F_YEDEK2,
                                                    @F_YEDEK3,@S_YEDEK3,@I_YEDEK3,@SUBELERDAHIL,@MUHURLEMETIP,@ENVANTERDEFTERTIP
                                                    )";

        /// <summary>
        /// Returns every ledger row of one company, business, branch, month and year whatever its
        /// TIP. A nonempty result means at least one ledger of some type is already stored for that
        /// period.
        /// </summary>
        public static readonly string CheckForExistingDefters = @"SELECT INCKEYNO,SIRKET,ISLETME_KODU,SUBE_KODU,AY_KODU,YIL_KODU,TIP,DURUM,DEFTER_DOSYAADI,BERAT_DOSYAADI,KAYIT_TARIHI,ONAY_TARIHI,ONAY_LOGINNAME,ONAY_PCNAME,I_YEDEK2,S_YEDEK2,F_YEDEK1,I_YEDEK1,
            D_YEDEK1,D_YEDEK2,S_YEDEK1,F_YEDEK2,F_YEDEK3,S_YEDEK3,I_YEDEK3,MUHURLEMETIP,ENVANTERDEFTERTIP
            FROM DORLEVEL..TBLEDEFTER WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU";

        /// <summary>
        /// Deletes all ledger rows of one period, for every TIP and every I_YEDEK1 value.
        /// DeleteDefterDataWithPart narrows the same delete to one I_YEDEK1.
        /// </summary>
        public static readonly string DeleteDefterData = "DELETE FROM DORLEVEL..TBLEDEFTER WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU";

        /// <summary>
        /// Deletes by key alone, without the company and period conditions of DeleteDefterData.
        /// </summary>
        public static readonly string DeleteDefterDataByInckeyNo = "DELETE FROM DORLEVEL..TBLEDEFTER WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Uses the same period filter as DeleteDefterData plus I_YEDEK1, so rows of the period
        /// with other I_YEDEK1 values remain.
        /// </summary>
        public static readonly string DeleteDefterDataWithPart = "DELETE FROM DORLEVEL..TBLEDEFTER WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU AND I_YEDEK1=@I_YEDEK1";

        /// <summary>
        /// Reads every column of every ledger row of one period, including the full DEFTERXML and
        /// BERATXML contents.
        /// </summary>
        public static readonly string FetchDefterRows = @"SELECT * FROM DORLEVEL..TBLEDEFTER WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU";

        /// <summary>
        /// Reads only BERATXML for the period row whose BERAT_DOSYAADI equals the given name; two
        /// rows sharing that name in one period both come back.
        /// </summary>
        public static readonly string FetchDefterRow = @"SELECT BERATXML FROM DORLEVEL..TBLEDEFTER WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU AND BERAT_DOSYAADI=@BERAT_DOSYAADI";

        /// <summary>
        /// Like FetchDefterRow, but also returns DEFTERXML, so BERATXML is column 0 and DEFTERXML
        /// column 1.
        /// </summary>
        public static readonly string FetchDefterBeratRow = @"SELECT BERATXML,DEFTERXML FROM DORLEVEL..TBLEDEFTER WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU AND BERAT_DOSYAADI=@BERAT_DOSYAADI";

        /// <summary>
        /// Reads every column of a ledger row chosen by key.
        /// </summary>
        public static readonly string FetchDefterInfo = @"SELECT * FROM DORLEVEL..TBLEDEFTER WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Records approval of a ledger row. It stores the returned BERATXML, who approved it, from
        /// which PC and when, the new DURUM and S_YEDEK2. It also sets I_YEDEK2 to 0, the column
        /// that UpdateDefterServiceStatus writes.
        /// </summary>
        public static readonly string UploadDefterOnay = @"UPDATE DORLEVEL..TBLEDEFTER SET    BERATXML=@BERATXML,
                                                        ONAY_LOGINNAME=@ONAY_LOGINNAME,
                                                        ONAY_PCNAME=@ONAY_PCNAME,
                                                        ONAY_TARIHI=@ONAY_TARIHI,
                                                        DURUM=@DURUM,
                                                        S_YEDEK2=@S_YEDEK2,
                                                        I_YEDEK2=0
                                                        WHERE INCKEYNO=@INCKEYNO";

        public static readonly string UpdateDefterStatus = @"UPDATE DORLEVEL..TBLEDEFTER SET DURUM=@DURUM WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU AND (@TIP=-1 OR @TIP=TIP)";

        /// <summary>
        /// Writes the I_YEDEK2 and S_YEDEK2 pair of a row chosen by key; UploadDefterOnay later
        /// sets I_YEDEK2 back to 0.
        /// </summary>
        public static readonly string UpdateDefterServiceStatus = @"UPDATE DORLEVEL..TBLEDEFTER SET I_YEDEK2=@I_YEDEK2,S_YEDEK2=@S_YEDEK2 WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Replaces only DEFTERXML, leaving BERATXML and DURUM unchanged.
        /// </summary>
        public static readonly string UpdateDefterData = @"UPDATE DORLEVEL..TBLEDEFTER SET    DEFTERXML=@DEFTERXML
                                                        WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Replaces DEFTERXML and BERATXML together in one statement, so either both change or
        /// neither does.
        /// </summary>
        public static readonly string UpdateDefterRaporData = @"UPDATE DORLEVEL..TBLEDEFTER SET    DEFTERXML=@DEFTERXML,BERATXML=@BERATXML 
                                                        WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Replaces only BERATXML of a row chosen by key.
        /// </summary>
        public static readonly string UpdateDefterBeratData = @"UPDATE DORLEVEL..TBLEDEFTER SET    BERATXML=@BERATXML
                                                        WHERE INCKEYNO=@INCKEYNO";

        /// <summary>
        /// Reads the DORLEVEL..TBLEIMZAREG rows for one computer, company and business whose
        /// KULLANIM_YERI is 0 or 1.
        /// </summary>
        public static readonly string GetTblEImzaReg = @"SELECT * FROM DORLEVEL..TBLEIMZAREG WHERE COMPUTERNAME=@COMPUTERNAME AND SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU AND KULLANIM_YERI IN (0,1)";

        public static readonly string GetBFormMas = @"SELECT 
                                                    FORM.MVERGINUMARASI IDENTIFIER,
                                                    FORM.MTCKIMLIKNO TCKIMLIK,
                                                    FORM.MALANKOD+FORM.MTELNO ENTITYPHONENUMBER,
                                                    FORM.MFAXNO ENTITYFAXNUMBER,
                                                    FORM.MEPOSTA ENTITYEMAIL,
                                                    FORM.MSOYADI OIDENTIFIER,
                                                    FORM.MKBINA_NUM OBUILDINGNUMBER,
                                                    FORM.MKMAHALLE OADDRESSSTREET,
                                                    FORM.MKSOKAK OADDRESSSTREET2,
                                                    FORM.MKSEHIR OADDRESSCITY,
                                                    FORM.MKPOSTAKODU OADDRESSPOSTAL,
                                                    FORM.MKULKE OADDRESSCOUNTRY,
                                                    FORM.MKWEB ENTITYWEBSITE,
                                                    FORM.MKFAALIYET BUSINESSDESC,
                                                    FORM.MKHDONEMBAS FISCALYEARSTART,
                                                    FORM.MKHDONEMBIT FISCALYEAREND,
                                                    FORM.OADI+' '+FORM.OSOYADI ACCOUNTANTNAME,
                                                    FORM.HSVSBINA_NUM ABUILDINGNUMBER,
                                                    FORM.HSVSMAHALLE ASTREET,
                                                    FORM.HSVSSOKAK ASTREET2,
                                                    FORM.HSVSSEHIR ACITY,
                                                    FORM.HSVSPOSTAKODU APOSTAL,
                                                    FORM.HSVSULKE ACOUNTRY,
                                                    FORM.HSVSACIKLAMA,
                                                    FORM.HSVSCESIDI,
                                                    FORM.HSVSTARIHI,
                                                    FORM.HSVSNUMARASI,
					                                FORM.HTELNO ACONTACTPHONE,
                                                    FORM.HFAXNO AFAXNUMBER,
					                                FORM.HSVDEPOSTA AEMAIL,
					                                FORM.HSVDWEB AWEB,
                                                    FORM.EDEFTERSUBE_KODU, 
											        FORM.EDEFTERSUBEUNVAN,
                                                    FORM.CURRENCYCODE,
                                                    FORM.ALISFATDOVKUR,
                                                    FORM.SATISFATDOVKUR,
                                                    FORM.DIGERDOVKUR,
                                                    FORM.ONAYLAYANTIPI,
                                                    FORM.OALANKOD,
                                                    FORM.HALANKOD,
                                                    FORM.OEPOSTA, 
                                                    FORM.HSVDACIKLAMA,
                                                    FORM.HSVDNUMARASI,   
                                                    FORM.HSVDCESIDI,
                                                    FORM.HSVDTARIHI,
                                                    FORM.OTELNO,
                                                    FORM.OFAXNO,
                                                    FORM.EDEFTERDONEMAYBASI,
                                                    FORM.EDEFTERBELGEKONTROL,
                                                    FORM.EDEFTERMUHURLEMETIP,
                                                    FORM.EDEFTERENVANTER
                                                    FROM BFORMMAS FORM WHERE FORM.ISLETME_KODU=@ISLETMEKODU AND (1=@SUBELERDAHILMI OR FORM.SUBE_KODU=@SUBEKODU)";

        /// <summary>
        /// Oracle form of GetBFormMas. '||' treats NULL as empty, so MALANKOD '111' with a NULL
        /// MTELNO gives '111', where the SQL Server text gives NULL. An accountant with only a
        /// surname yields a space followed by that surname.
        /// </summary>
        public static readonly string GetBFormMasOra = @"SELECT 
                                                    FORM.MVERGINUMARASI IDENTIFIER,
                                                    FORM.MTCKIMLIKNO TCKIMLIK,
                                                    FORM.MALANKOD || FORM.MTELNO ENTITYPHONENUMBER,
                                                    FORM.MFAXNO ENTITYFAXNUMBER,
                                                    FORM.MEPOSTA ENTITYEMAIL,
                                                    FORM.MSOYADI OIDENTIFIER,
                                                    FORM.MKBINA_NUM OBUILDINGNUMBER,
                                                    FORM.MKMAHALLE OADDRESSSTREET,
                                                    FORM.MKSOKAK OADDRESSSTREET2,
                                                    FORM.MKSEHIR OADDRESSCITY,
                                                    FORM.MKPOSTAKODU OADDRESSPOSTAL,
                                                    FORM.MKULKE OADDRESSCOUNTRY,
                                                    FORM.MKWEB ENTITYWEBSITE,
                                                    FORM.MKFAALIYET BUSINESSDESC,
                                                    FORM.MKHDONEMBAS FISCALYEARSTART,
                                                    FORM.MKHDONEMBIT FISCALYEAREND,
                                                    FORM.OADI || ' ' || FORM.OSOYADI ACCOUNTANTNAME,
                                                    FORM.HSVSBINA_NUM ABUILDINGNUMBER,
                                                    FORM.HSVSMAHALLE ASTREET,
                                                    FORM.HSVSSOKAK ASTREET2,
                                                    FORM.HSVSSEHIR ACITY,
                                                    FORM.HSVSPOSTAKODU APOSTAL,
                                                    FORM.HSVSULKE ACOUNTRY,
                                                    FORM.HSVSACIKLAMA,
                                                    FORM.HSVSCESIDI,
                                                    FORM.HSVSTARIHI,
                                                    FORM.HSVSNUMARASI,
					                                FORM.HTELNO ACONTACTPHONE,
                                                    FORM.HFAXNO AFAXNUMBER,
					                                FORM.HSVDEPOSTA AEMAIL,
					                                FORM.HSVDWEB AWEB,
                                                    FORM.EDEFTERSUBE_KODU, 
											        FORM.EDEFTERSUBEUNVAN,
                                                    FORM.CURRENCYCODE,
                                                    FORM.ALISFATDOVKUR,
                                                    FORM.SATISFATDOVKUR,
                                                    FORM.DIGERDOVKUR,
                                                    FORM.ONAYLAYANTIPI,
                                                    FORM.OALANKOD,
                                                    FORM.HALANKOD,
                                                    FORM.OEPOSTA, 
                                                    FORM.HSVDACIKLAMA,
                                                    FORM.HSVDNUMARASI,   
                                                    FORM.HSVDCESIDI,
                                                    FORM.HSVDTARIHI,
                                                    FORM.OTELNO,
                                                    FORM.OFAXNO,
                                                    FORM.EDEFTERDONEMAYBASI,
                                                    FORM.EDEFTERBELGEKONTROL,
                                                    FORM.EDEFTERMUHURLEMETIP,
                                                    FORM.EDEFTERENVANTER
                                                    FROM BFORMMAS FORM WHERE FORM.ISLETME_KODU=@ISLETMEKODU AND (1=:SUBELERDAHILMI OR FORM.SUBE_KODU=:SUBEKODU)";

        /// <summary>
        /// Lists each distinct EDEFTERSUBE_KODU in TBLBFORMMAS; GROUP BY gathers all NULL values
        /// into one row.
        /// </summary>
        public static string GetDistinctBFormBranch = "SELECT EDEFTERSUBE_KODU FROM TBLBFORMMAS GROUP BY EDEFTERSUBE_KODU";

        /// <summary>
        /// Reads the TTS-prefixed details from BFORMMASEK for one business, reusing aliases from
        /// GetBFormMas such as IDENTIFIER, ACCOUNTANTNAME and ASTREET. With SQL Server '+',
        /// ACCOUNTANTNAME is NULL when either TTSADI or TTSSOYADI is NULL.
        /// </summary>
        public static readonly string GetBFormMasEk = @"SELECT 
                                                    FORM.TTSVERGINUMARASI IDENTIFIER,
                                                    FORM.TTSTCKIMLIKNO TCKIMLIK,
                                                    FORM.TTSADI+' '+FORM.TTSSOYADI ACCOUNTANTNAME,
                                                    FORM.TTSBINA_NUM ABUILDINGNUMBER,
                                                    FORM.TTSMAHALLE ASTREET,
                                                    FORM.TTSSOKAK ASTREET2,
                                                    FORM.TTSSEHIR ACITY,
                                                    FORM.TTSPOSTAKODU APOSTAL,
                                                    FORM.TTSULKE ACOUNTRY,
                                                    FORM.TTSACIKLAMA,
                                                    FORM.TTSCESIDI,
                                                    FORM.TTSTARIHI,
                                                    FORM.TTSNUMARASI,
					                                FORM.TTSTELNO ACONTACTPHONE,
                                                    FORM.TTSFAXNO AFAXNUMBER,
					                                FORM.TTSEPOSTA AEMAIL,
					                                FORM.TTSWEB AWEB,
                                                    FORM.TTSALANKOD,
                                                    FORM.TTSIRTTEL,
                                                    FORM.TTSIRTEPOSTA,
                                                    FORM.TTSTIPI
                                                    FROM BFORMMASEK FORM WHERE FORM.ISLETME_KODU=@ISLETMEKODU AND (1=@SUBELERDAHILMI OR FORM.SUBE_KODU=@SUBEKODU)";

        /// <summary>
        /// Oracle form of GetBFormMasEk; '||' keeps ACCOUNTANTNAME non-null when only one name part
        /// is NULL.
        /// </summary>
        public static readonly string GetBFormMasEkOra = @"SELECT 
                                                    FORM.TTSVERGINUMARASI IDENTIFIER,
                                                    FORM.TTSTCKIMLIKNO TCKIMLIK,
                                                    FORM.TTSADI || ' ' || FORM.TTSSOYADI ACCOUNTANTNAME,
                                                    FORM.TTSBINA_NUM ABUILDINGNUMBER,
                                                    FORM.TTSMAHALLE ASTREET,
                                                    FORM.TTSSOKAK ASTREET2,
                                                    FORM.TTSSEHIR ACITY,
                                                    FORM.TTSPOSTAKODU APOSTAL,
                                                    FORM.TTSULKE ACOUNTRY,
                                                    FORM.TTSACIKLAMA,
                                                    FORM.TTSCESIDI,
                                                    FORM.TTSTARIHI,
                                                    FORM.TTSNUMARASI,
					                                FORM.TTSTELNO ACONTACTPHONE,
                                                    FORM.TTSFAXNO AFAXNUMBER,
					                                FORM.TTSEPOSTA AEMAIL,
					                                FORM.TTSWEB AWEB,
                                                    FORM.TTSALANKOD,
                                                    FORM.TTSIRTTEL,
                                                    FORM.TTSIRTEPOSTA,
                                                    FORM.TTSTIPI 
                                                    FROM BFORMMASEK FORM WHERE FORM.ISLETME_KODU=@ISLETMEKODU AND (1=:SUBELERDAHILMI OR FORM.SUBE_KODU=:SUBEKODU)";

        /// <summary>
        /// Lists ledger rows of one company and branch whose DURUM is not 2, across every period.
        /// It needs MUHURLEMETIP, MUHURDOCUMENTID and ENVANTERDEFTERTIP to exist on the table. A
        /// row with NULL DURUM is not returned, since NULL&lt;&gt;2 is not true.
        /// </summary>
        public static readonly string GetToBeQueriedFiles = @"SELECT INCKEYNO,DEFTER_DOSYAADI,BERAT_DOSYAADI,DURUM,AY_KODU,YIL_KODU,SIRKET,ISLETME_KODU,SUBE_KODU,TIP,I_YEDEK1,MUHURLEMETIP,MUHURDOCUMENTID,ENVANTERDEFTERTIP FROM DORLEVEL..TBLEDEFTER WHERE DURUM<>2 AND SUBE_KODU=@SUBEKODU AND SIRKET=@SIRKET";

        /// <summary>
        /// Counts MUHURLEMETIP and MUHURDOCUMENTID on TBLEDEFTER in DORLEVEL: 2 means both exist, 1
        /// only one, 0 neither.
        /// </summary>
        public static readonly string CheckEdefterSignColumnsSql = @"
            SELECT  COUNT(*)
            FROM    DORLEVEL.sys.tables T
            INNER JOIN DORLEVEL.sys.columns C ON T.object_id = C.object_id
            WHERE   T.name = 'TBLEDEFTER'
            AND ( C.name = 'MUHURLEMETIP'
              OR C.name = 'MUHURDOCUMENTID'
            )";

        /// <summary>
        /// Oracle form of the same count, limited to owner DORLEVEL and to columns visible to the
        /// user.
        /// </summary>
        public static readonly string CheckEdefterSignColumnsOra = @"SELECT COUNT(*)
                FROM all_tab_cols
                WHERE   (column_name = 'MUHURLEMETIP'
                        OR column_name = 'MUHURDOCUMENTID')
                AND table_name    = 'TBLEDEFTER'
                AND owner         = 'DORLEVEL'";

        /// <summary>
        /// Writes MUHURDOCUMENTID to every ledger row of one period, whatever its TIP.
        /// </summary>
        public static readonly string UpdateDefterDocumentId = @"UPDATE DORLEVEL..TBLEDEFTER SET MUHURDOCUMENTID=@MUHURDOCUMENTID WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU";

        /// <summary>
        /// Writes the document id only to the period's rows of the given TIP.
        /// </summary>
        public static readonly string UpdateDefterDocumentIdByUsingType = @"UPDATE DORLEVEL..TBLEDEFTER SET MUHURDOCUMENTID=@MUHURDOCUMENTID WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU AND TIP = @TIP";

        public static readonly string UpdateDefterDocumentIdExceptType = @"UPDATE DORLEVEL..TBLEDEFTER SET MUHURDOCUMENTID=@MUHURDOCUMENTID WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND AY_KODU=@AY_KODU AND YIL_KODU=@YIL_KODU AND TIP <> @TIP";



        /// <summary>
        /// Adds MUHURLEMETIP as NOT NULL with default 0, so existing rows get 0 and pass the
        /// MUHURLEMETIP&lt;&gt;1 test of the archive texts.
        /// </summary>
        public static readonly string AlterCreateEdefterMUHURLEMETIPSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD MUHURLEMETIP TINYINT NOT NULL DEFAULT(0)";

        /// <summary>
        /// Adds MUHURDOCUMENTID as a nullable VARCHAR(50), which the UpdateDefterDocumentId texts
        /// fill later.
        /// </summary>
        public static readonly string AlterCreateEdefterMUHURDOCUMENTIDSql = "ALTER TABLE DORLEVEL..TBLEDEFTER ADD MUHURDOCUMENTID VARCHAR(50) NULL";

        /// <summary>
        /// Oracle form: NUMBER(3) NOT NULL with DEFAULT 0, which fills existing rows with 0.
        /// </summary>
        public static readonly string AlterCreateEdefterMUHURLEMETIPOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD MUHURLEMETIP NUMBER(3) DEFAULT 0 NOT NULL";

        /// <summary>
        /// Oracle form of the nullable document id column, as VARCHAR2(50).
        /// </summary>
        public static readonly string AlterCreateEdefterMUHURDOCUMENTIDOra = "ALTER TABLE DORLEVEL.TBLEDEFTER ADD MUHURDOCUMENTID VARCHAR2(50) NULL";

        /// <summary>
        /// Reads users that have an SSOUSERID. {0} is filled by string.Format before execution, and
        /// the IN list is spliced in as written. Each name must therefore already be a quoted SQL
        /// literal, such as 'U1','U2', and an empty list leaves IN (), which does not parse. Any
        /// literal brace added to this text must be doubled for string.Format.
        /// </summary>
        public static readonly string GetUsers = @"SELECT SSO.ID,SSO.NAMESURNAME,KUL.KULLANICI_ISIM,KUL.ISIM_SOYAD FROM TBLKULLANP KUL
					INNER JOIN DORLEVEL..SSOUSER SSO ON KUL.SSOUSERID= SSO.ID
					WHERE KUL.SSOUSERID IS NOT NULL AND (1=@SUBELERDAHILMI OR SUBE_KODU=@SUBEKODU) AND KUL.KULLANICI_ISIM IN ({0})";

        /// <summary>
        /// Stores a ledger row together with its approval fields ONAY_LOGINNAME, ONAY_PCNAME and
        /// ONAY_TARIHI in one insert. It names neither SUBELERDAHIL nor ENVANTERDEFTERTIP, so those
        /// take the table's own values.
        /// </summary>
        public static string InsertEdefterDataManuel = @"INSERT INTO DORLEVEL..TBLEDEFTER(SIRKET,
                                                                                        ISLETME_KODU,
                                                                                        SUBE_KODU,
                                                                                        AY_KODU,
                                                                                        YIL_KODU,
                                                                                        TIP,
                                                                                        DEFTERXML,
                                                                                        DEFTER_DOSYAADI,
                                                                                        BERATXML,
                                                                                        BERAT_DOSYAADI,
                                                                                        DURUM,
                                                                                        PRGVERSION,
                                                                                        KAYIT_LOGINNAME,
                                                                                        KAYIT_PCNAME,KAYIT_TARIHI,D_YEDEK1,D_YEDEK2,S_YEDEK1,I_YEDEK1,F_YEDEK1,ONAY_LOGINNAME,ONAY_PCNAME,ONAY_TARIHI,F_YEDEK2,F_YEDEK3,S_YEDEK3,I_YEDEK3,MUHURLEMETIP) 
                                                                                        VALUES (@SIRKET,
                                                                                        @ISLETME_KODU,
                                                                                        @SUBE_KODU,
                                                                                        @AY_KODU,
                                                                                        @YIL_KODU,
                                                                                        @TIP,
                                                                                        @DEFTERXML,
                                                                                        @DEFTER_DOSYAADI,
                                                                                        @BERATXML,
                                                                                        @BERAT_DOSYAADI,
                                                                                        @DURUM,
                                                                                        @PRGVERSION,
                                                                                        @KAYIT_LOGINNAME,
                                                                                        @KAYIT_PCNAME,
                                                                                        @KAYIT_TARIHI,
                                                                                        @D_YEDEK1,
                                                                                        @D_YEDEK2,
                                                                                        @S_YEDEK1,
                                                                                        @I_YEDEK1,
                                                                                        @F_YEDEK1,
                                                                                        @ONAY_LOGINNAME,
                                                                                        @ONAY_PCNAME,
                                                                                        @ONAY_TARIHI,
                                                                                        @F_YEDEK2,
                                                                                        @F_YEDEK3,@S_YEDEK3,@I_YEDEK3,@MUHURLEMETIP)";

        public static string CheckMuhMasRecordCount = "SELECT COUNT(*) FROM MUHMAS WHERE YIL_KODU=@YIL_KODU AND AY_KODU=@AY_KODU AND (1=@SUBELERDAHILMI OR MUHMAS.SUBE_KODU=@SUBEKODU)";

        /// <summary>
        /// Reads RES_YEVM_NO of one voucher header in TBLMUHMAS. An unknown voucher returns no row,
        /// and a voucher not yet numbered returns NULL.
        /// </summary>
        public static readonly string GetLastMaddeNo = @"SELECT RES_YEVM_NO FROM TBLMUHMAS WHERE 
                                                        MAS_FISNO=@MAS_FISNO AND
                                                        YIL_KODU=@YIL_KODU AND AY_KODU=@AY_KODU AND (1=@SUBELERDAHILMI OR SUBE_KODU=@SUBEKODU)";

        /// <summary>
        /// Counts lines of the period that pass the date, amount and branch filters of the reads
        /// but whose RES_YEVM_NO is NULL or at most 0. A result above 0 means those vouchers are
        /// unnumbered, and a read bounded by STARTYEVNO and ENDYEVNO would leave them out.
        /// </summary>
        public static string CheckMuhMasResYevNoOra = @"SELECT COUNT(*) FROM MUHFIS 
                INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND 
                    MUHFIS.SIRA=FISEK.MUHSIRA
                    INNER JOIN MUPLAN ANAMUPLAN
                    ON ANAMUPLAN.HESAP_KODU=SUBSTR(MUHFIS.HES_KOD,0,INSTR(MUHFIS.HES_KOD,'-')-1) AND ANAMUPLAN.AGM='A'
                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD
                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO
                WHERE MUHFIS.YIL_KODU=:YIL_KODU AND MUHFIS.AY_KODU=:AY_KODU AND MUHFIS.TARIH BETWEEN :STARTDATE AND :ENDDATE AND MUHFIS.TUTAR>0 AND (1=:SUBELERDAHILMI OR MUHFIS.SUBE_KODU=:SUBEKODU) AND ((RES_YEVM_NO IS NULL) OR (RES_YEVM_NO<=0))";

        /// <summary>
        /// SQL Server form of the unnumbered-line count. Its joins are inner joins, so lines
        /// without a MUHFISEK row are not counted.
        /// </summary>
        public static string CheckMuhMasResYevNoSql = @"SELECT COUNT(*) FROM MUHFIS 
                INNER JOIN MUHFISEK FISEK ON MUHFIS.YIL_KODU=FISEK.MUHYIL_KODU AND MUHFIS.AY_KODU=FISEK.MUHAY_KODU AND MUHFIS.FISNO=FISEK.MUHFISNO AND 
                    MUHFIS.SIRA=FISEK.MUHSIRA
                    INNER JOIN MUPLAN ANAMUPLAN
                    ON ANAMUPLAN.HESAP_KODU=SUBSTRING(MUHFIS.HES_KOD,0,CHARINDEX('-',MUHFIS.HES_KOD,0)) AND ANAMUPLAN.AGM='A'
                    INNER JOIN MUPLAN DETAYMUPLAN ON DETAYMUPLAN.HESAP_KODU=MUHFIS.HES_KOD
                    INNER JOIN MUHMAS MUHMAS ON MUHFIS.YIL_KODU = MUHMAS.YIL_KODU AND MUHFIS.AY_KODU = MUHMAS.AY_KODU AND MUHFIS.FISNO = MUHMAS.MAS_FISNO
                WHERE MUHFIS.YIL_KODU=@YIL_KODU AND MUHFIS.AY_KODU=@AY_KODU AND MUHFIS.TARIH BETWEEN @STARTDATE AND @ENDDATE AND MUHFIS.TUTAR>0 AND (1=@SUBELERDAHILMI OR MUHFIS.SUBE_KODU=@SUBEKODU) AND ((RES_YEVM_NO IS NULL) OR (RES_YEVM_NO<=0))";

        /// <summary>
        /// Returns REGKEY when DORLEVEL..NETSISREGISTRY has a row with the given key and name; only
        /// whether a row comes back matters.
        /// </summary>
        public static string CheckLedgerAllowInfoShow = @"SELECT REGKEY FROM DORLEVEL..NETSISREGISTRY
                    WHERE REGKEY=@REGKEY AND REGNAME=@REGNAME";
                    
        public static readonly string InsertLog = @"INSERT INTO DORLEVEL..TBLEDEFTERLOG (
                                                    TIME_STAMP,
                                                    SIRKET,
                                                    ISLETME_KODU,
                                                    SUBE_KODU,
                                                    AY_KODU,
                                                    YIL_KODU,
                                                    TIP,
                                                    VKNTCKN,
                                                    ACIKLAMA,
                                                    KAYIT_LOGINNAME,
                                                    KAYIT_PCNAME,
                                                    KAYIT_TARIHI) VALUES (
                                                    @TIME_STAMP,
                                                    @SIRKET,
                                                    @ISLETME_KODU,
                                                    @SUBE_KODU,
                                                    @AY_KODU,
                                                    @YIL_KODU,
                                                    @TIP,
                                                    @VKNTCKN,
                                                    @ACIKLAMA,
                                                    @KAYIT_LOGINNAME,
                                                    @KAYIT_PCNAME,
                                                    @KAYIT_TARIHI
                                                    )";

        public static readonly string GetLogs = @"SELECT * FROM DORLEVEL..TBLEDEFTERLOG WHERE SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
                            AND SUBE_KODU=@SUBE_KODU AND KAYIT_TARIHI BETWEEN @STARTDATE AND @ENDDATE AND (@TIPINCLUDE=0 OR TIP=@TIP) ORDER BY TIME_STAMP DESC";

        /// <summary>
        /// Adds a DORLEVEL..NETSISREGISTRY row, which CheckLedgerAllowInfoShow then finds by REGKEY
        /// and REGNAME.
        /// </summary>
        public static readonly string InsertReg = @"INSERT INTO DORLEVEL..NETSISREGISTRY (
                                                    REGKEY,
                                                    REGNAME,
                                                    REGNUMBERVAL,
                                                    REGBLOBVAL) 
                                                    VALUES (@REGKEY,
                                                    @REGNAME,
                                                    @REGNUMBERVAL,
                                                    @REGBLOBVAL
                                                    )";

        public static readonly string InsertRestLog = @"INSERT INTO DORLEVEL..TBLRESTCALLLOG (
                                                    TIME_STAMP,
                                                    SIRKET,
                                                    ISLETME_KODU,
                                                    SUBE_KODU,
                                                    AY_KODU,
                                                    YIL_KODU,
                                                    TIP,
                                                    VKNTCKN,
                                                    CALLDATE,
                                                    REQUESTURL,
                                                    REQUESTCURL,
                                                    REQUESTJSON,
                                                    RESPONSEJSON,
                                                    SUCCESS,
                                                    ERRORSTR,
                                                    KAYIT_LOGINNAME,
                                                    KAYIT_PCNAME,
                                                    KAYIT_TARIHI) VALUES (
                                                    @TIME_STAMP,
                                                    @SIRKET,
                                                    @ISLETME_KODU,
                                                    @SUBE_KODU,
                                                    @AY_KODU,
                                                    @YIL_KODU,
                                                    @TIP,
                                                    @VKNTCKN,
                                                    @CALLDATE,
                                                    @REQUESTURL,
                                                    @REQUESTCURL,
                                                    @REQUESTJSON,
                                                    @RESPONSEJSON,
                                                    @SUCCESS,
                                                    @ERRORSTR,
                                                    @KAYIT_LOGINNAME,
                                                    @KAYIT_PCNAME,
                                                    @KAYIT_TARIHI
                                                    )";

        /// <summary>
        /// Reads ADMINMI and SILME for one user of a branch. The LEFT JOIN returns the user's row
        /// even without a matching rights row, with SILME NULL; an unknown user returns no row. The
        /// MODUL_NO and PROGRAM_NO values select one rights entry.
        /// </summary>
        public static readonly string CheckDeleteLedgerRight = @"
                SELECT kulp.ADMINMI,prog.SILME FROM TBLKULLANP kulp
                LEFT JOIN TBLKULLANPROGP prog ON prog.SUBE_KODU = kulp.SUBE_KODU AND prog.KULLANICI_NO = kulp.KULLANICI_NO AND MODUL_NO=12 AND PROGRAM_NO=280
                WHERE kulp.SUBE_KODU=@SUBE_KODU AND kulp.KULLANICI_NO=@KULLANICI_NO";

        /// <summary>
        /// Reads the KULLANICI_ISIM of one user by branch and number.
        /// </summary>
        public static readonly string GetDorlevelUser = @"
                SELECT KULLANICI_ISIM FROM TBLKULLANP kulp
                WHERE kulp.SUBE_KODU=@SUBE_KODU AND kulp.KULLANICI_NO=@KULLANICI_NO";

        /// <summary>
        /// Reads only ADMINMI for one user by branch and number.
        /// </summary>
        public static readonly string IsAdminSql = @"
                SELECT kulp.ADMINMI FROM TBLKULLANP kulp
                WHERE kulp.SUBE_KODU=@SUBE_KODU AND kulp.KULLANICI_NO=@KULLANICI_NO";

        /// <summary>
        /// Same shape as CheckDeleteLedgerRight, but returns KAYIT from the rights row with
        /// PROGRAM_NO 318. KAYIT is NULL when the user has no such row.
        /// </summary>
        public static readonly string CheckCreateLedgerByOrderNoRight = @"
                SELECT kulp.ADMINMI,prog.KAYIT FROM TBLKULLANP kulp
                LEFT JOIN TBLKULLANPROGP prog ON prog.SUBE_KODU = kulp.SUBE_KODU AND prog.KULLANICI_NO = kulp.KULLANICI_NO AND MODUL_NO=12 AND PROGRAM_NO=318
                WHERE kulp.SUBE_KODU=@SUBE_KODU AND kulp.KULLANICI_NO=@KULLANICI_NO";

        public static readonly string GetArchivedLedgers = @"SELECT INCKEYNO,SIRKET,ISLETME_KODU,SUBE_KODU,AY_KODU,YIL_KODU,TIP,DURUM,DEFTER_DOSYAADI,BERAT_DOSYAADI,
            ARSVDRM,ARSVSRVDRM,ARSVSRVDRMACK,BERATARSVDRM,BERATARSVSRVDRM,BERATARSVSRVDRMACK,OBERATARSVDRM,OBERATARSVSRVDRM,OBERATARSVSRVDRMACK
            FROM DORLEVEL..TBLEDEFTER 
            WHERE 
            SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
            AND SUBE_KODU=@SUBE_KODU AND (MUHURLEMETIP<>1) AND 
            YIL_KODU=@YIL_KODU AND 
            (@AY_KODU=-1 OR AY_KODU=@AY_KODU) AND
            ( ( (@TIP=-1 and (TIP=2 AND DURUM=3)) OR (@TIP=-1 and (TIP IN (0,1,3) AND DURUM=2)) )
			OR (@TIP IN (0,1,3) AND TIP=@TIP AND DURUM=2)
			OR (@TIP=2 AND TIP=@TIP AND DURUM = 3) )
            AND (ARSVDRM IS NOT NULL OR BERATARSVDRM IS NOT NULL OR OBERATARSVDRM IS NOT NULL)
            ORDER BY SIRKET,ISLETME_KODU,SUBE_KODU,YIL_KODU,AY_KODU,I_YEDEK1,TIP DESC";

        public static readonly string GetToBeArchivedLedgers = @"SELECT INCKEYNO,SIRKET,ISLETME_KODU,SUBE_KODU,AY_KODU,YIL_KODU,TIP,DURUM,DEFTER_DOSYAADI,BERAT_DOSYAADI,
            ARSVDRM,ARSVSRVDRM,ARSVSRVDRMACK,BERATARSVDRM,BERATARSVSRVDRM,BERATARSVSRVDRMACK,OBERATARSVDRM,OBERATARSVSRVDRM,OBERATARSVSRVDRMACK
            FROM DORLEVEL..TBLEDEFTER 
            WHERE 
            SIRKET=@SIRKET AND ISLETME_KODU=@ISLETME_KODU
            AND SUBE_KODU=@SUBE_KODU AND (MUHURLEMETIP<>1) AND 
            YIL_KODU=@YIL_KODU AND 
            (@AY_KODU=-1 OR AY_KODU=@AY_KODU) AND (DURUM=2 OR (TIP=2 AND DURUM=3))
            ORDER BY SIRKET,ISLETME_KODU,SUBE_KODU,YIL_KODU,AY_KODU,I_YEDEK1,TIP DESC";

        /// <summary>
        /// Queues one month's eligible ledgers for archiving. The three *DRM columns become 0 and
        /// the server status and ACK columns are cleared, so a row queued earlier starts over. The
        /// row filter matches GetToBeArchivedLedgers for a single month, and once set to 0 the rows
        /// pass the IS NOT NULL test of GetArchivedLedgers.
        /// </summary>
        public static readonly string AddArchiveQueue = @"UPDATE DORLEVEL..TBLEDEFTER SET ARSVDRM=0,
                                                        ARSVSRVDRM=NULL,
                                                        ARSVSRVDRMACK=NULL,
                                                        BERATARSVDRM=0,
                                                        BERATARSVSRVDRM=NULL,
                                                        BERATARSVSRVDRMACK=NULL,
                                                        OBERATARSVDRM=0,
                                                        OBERATARSVSRVDRM=NULL,
                                                        OBERATARSVSRVDRMACK=NULL
                                                        WHERE SIRKET=@SIRKET AND 
                                                        ISLETME_KODU=@ISLETME_KODU
                                                        AND SUBE_KODU=@SUBE_KODU AND (MUHURLEMETIP<>1) AND 
                                                        YIL_KODU=@YIL_KODU AND 
                                                        AY_KODU=@AY_KODU AND
                                                        (DURUM=2 OR (TIP=2 AND DURUM=3))";
        #endregion
    }
}
