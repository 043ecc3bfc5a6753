/*
 * Reads barcodes from a spreadsheet and writes a stored file out in the export format chosen in
 * Settings. Import takes the first column of the first sheet. Export loads the header and rows
 * through IDatabaseService and writes xls, xlsx, CSV, JSON or XML into the documents folder under
 * the file's name. It can show the path in an alert, and it returns that path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using TicketScanner.Models.Enums;
using TicketScanner.Services.Database;
using TicketScanner.Services.Platform;
using TicketScanner.Storage;

[assembly: Xamarin.Forms.Dependency(typeof(ExcelService))]
namespace TicketScanner.Services.Platform
{
    public class ExcelService : IExcelService
    {
        public List<string> LadujDaneZExcela(byte[] dane)
        {
            // WorkbookFactory recognises xls or xlsx from the bytes themselves.
            using (var skoroszyt = WorkbookFactory.Create(new MemoryStream(dane)))
            {
                var formater = new DataFormatter();
                var arkusz = skoroszyt.GetSheetAt(0);
                var kody = new List<string>();
                for (int i = arkusz.FirstRowNum; i <= arkusz.LastRowNum; i++)
                {
                    // DataFormatter returns the text as the cell displays it, so a numeric code
                    // keeps its shown form. A missing row yields no cell, and blank results are
                    // skipped.
                    string kod = formater.FormatCellValue(arkusz.GetRow(i)?.GetCell(0))?.Trim();
                    if (!string.IsNullOrEmpty(kod))
                        kody.Add(kod);
                }
                return kody;
            }
        }

        public string GenerujPlik(Guid idPliku, bool pokazKomunikat)
        {
            var plik = SimpleIoc.Default.GetInstance<IDatabaseService>().PobierzDaneDoEksportu(idPliku);
            // An unknown file id writes nothing and gives an empty path.
            if (plik == null)
                return string.Empty;

            var settings = StorageGlobal.Settings;
            string[] rozszerzenia = { "xls", "xlsx", "csv", "json", "xml" };
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            // The extension is picked by the integer value of TypEksportu, so the array order must
            // match the EksportTyp member order. The name comes straight from Plik.Nazwa, and
            // File.Create replaces an existing file of that name.
            string sciezka = Path.Combine(folder, $"{plik.Nazwa}.{rozszerzenia[(int)settings.TypEksportu]}");

            using (var strumien = File.Create(sciezka))
            {
                switch (settings.TypEksportu)
                {
                    case EksportTyp.CSV:
                        using (var pisarz = new StreamWriter(strumien))
                            foreach (var wpis in plik.Wpisy)
                                pisarz.WriteLine(string.Join(settings.Separator, Wiersz(wpis)));
                        break;
                    case EksportTyp.Json:
                        using (var pisarz = new StreamWriter(strumien))
                            pisarz.Write(JsonConvert.SerializeObject(plik, Formatting.Indented));
                        break;
                    case EksportTyp.XML:
                        new XmlSerializer(typeof(Models.DTO.Eksport.Plik)).Serialize(strumien, plik);
                        break;
                    default:
                        // Every type not handled above becomes a workbook: ExcelXlsx gives xlsx,
                        // anything else xls.
                        IWorkbook skoroszyt = settings.TypEksportu == EksportTyp.ExcelXlsx ? new XSSFWorkbook() : (IWorkbook)new HSSFWorkbook();
                        var arkusz = skoroszyt.CreateSheet(WorkbookUtil.CreateSafeSheetName(plik.Nazwa));
                        // The heading row goes first, so row 0 holds labels and entry n sits at
                        // row n+1.
                        var wiersze = plik.Wpisy.Select(Wiersz).Prepend(new[] { AppResources.LabelKodKreskowy, AppResources.LabelCzyZeskanowano, AppResources.LabelDataSkanowania });
                        foreach (var (komorki, i) in wiersze.Select((w, i) => (w, i)))
                        {
                            var wiersz = arkusz.CreateRow(i);
                            for (int k = 0; k < komorki.Length; k++)
                                wiersz.CreateCell(k).SetCellValue(komorki[k]);
                        }
                        // leaveOpen leaves the stream to the outer using, which closes it.
                        skoroszyt.Write(strumien, true);
                        break;
                }
            }

            // The alert is started but not awaited, so the path is returned while the alert is
            // still on screen.
            if (pokazKomunikat)
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.LabelZapiszDoPliku, sciezka, "OK");
            return sciezka;
        }

        /// <summary>
        /// Kod, czy zeskanowano, data skanowania
        /// </summary>
        static string[] Wiersz(Models.DTO.DaneZPliku wpis) => new[]
        {
            wpis.KodKreskowy,
            wpis.Zeskanowano ? AppResources.MessageTak : AppResources.MessageNie,
            wpis.DataZeskanowania?.ToString("dd-MM-yyyy HH:mm:ss") ?? string.Empty
        };
    }
}
