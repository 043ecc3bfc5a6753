/*
 * Stores barcode files in a local SQLite database, with one Plik header per file and one
 * DaneZPliku row per code, linked by IdPliku. Each public method opens its own connection through
 * Polacz and closes it, so calls share no connection. Imports trim, de-duplicate and, outside the
 * full version, cap the codes before a transactional insert; scanning marks one row, and counts
 * and export data are read back per file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SQLite;
using TicketScanner.Models.DTO;
using TicketScanner.Services.Helpers;
using TicketScanner.Services.Platform;
using TicketScanner.Storage;

namespace TicketScanner.Services.Database
{
    /// <summary>
    /// Baza danych SQLite z plikami i ich wpisami
    /// </summary>
    public class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// Limit kodów w pliku w wersji Free
        /// </summary>
        const int LimitWersjiFree = 30;

        private readonly IFileService _fileService;
        private readonly IFunctions _functions;

        public DatabaseService(IFileService fileService, IFunctions functions)
        {
            _fileService = fileService;
            _functions = functions;
        }

        #region Metody

        /// <summary>
        /// Runs for every operation; CreateTable creates missing tables, so the first call on a new
        /// database prepares the schema.
        /// </summary>
        private SQLiteConnection Polacz()
        {
            var polaczenie = new SQLiteConnection(_fileService.DbPath);
            polaczenie.CreateTable<Plik>();
            polaczenie.CreateTable<DaneZPliku>();
            return polaczenie;
        }

        public (bool, int, bool, Guid?) DodajNowyPlik(string nazwa, byte[] data, string fileName, string filePath)
        {
            // Any setting other than ASCII decodes as UTF-16 (Encoding.Unicode). Splitting on '\n'
            // leaves a trailing '\r' on Windows-style lines, which the list overload's Trim
            // removes.
            string tekst = (StorageGlobal.Settings.KodowaniePliku == (int)NazwyKodowan.ASCII) ? Encoding.ASCII.GetString(data) : Encoding.Unicode.GetString(data);
            return DodajNowyPlik(nazwa, tekst.Split('\n').ToList());
        }

        public (bool, int, bool, Guid?) DodajNowyPlik(string nazwa, List<string> data)
        {
            // Trimming and dropping blanks first makes "A\r", " A " and "A" the same code and
            // keeps empty lines from becoming rows.
            var kody = data.Select(x => x?.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
            var bezDuplikatow = kody.Distinct().ToList();
            // The cap applies to unique codes in input order. Example: 40 unique codes in the free
            // version keep the first 30 and set the flag; the full version keeps all 40.
            bool limit = !StorageGlobal.PelnaWersja && bezDuplikatow.Count > LimitWersjiFree;
            if (limit)
                bezDuplikatow = bezDuplikatow.Take(LimitWersjiFree).ToList();

            var plik = new Plik { Id = Guid.NewGuid(), Nazwa = nazwa, DataUtworzenia = DateTime.Now };
            using (var db = Polacz())
            {
                // Header and codes go in one transaction, so a failure leaves neither behind.
                db.RunInTransaction(() =>
                {
                    db.Insert(plik);
                    db.InsertAll(bezDuplikatow.Select(kod => new DaneZPliku { Id = Guid.NewGuid(), IdPliku = plik.Id, KodKreskowy = kod }));
                });
            }
            // Returns (success, duplicates dropped, limit reached, new id). Example: lines A, B,
            // A, A give 4 codes and 2 unique ones, so 2 duplicates; the count ignores the
            // free-version cut.
            return (true, kody.Count - kody.Distinct().Count(), limit, plik.Id);
        }

        public List<Plik> PobierzNaglowkiWszystkichPlikow()
        {
            using (var db = Polacz())
            {
                // Oldest file first; PostepSkanowania is filled on the same connection, one pair
                // of count queries per file, e.g. "3 / 10".
                var pliki = db.Table<Plik>().OrderBy(x => x.DataUtworzenia).ToList();
                foreach (var plik in pliki)
                {
                    (int? zeskanowane, int? wszystkie) = IloscKodow(db, plik.Id);
                    plik.PostepSkanowania = $"{zeskanowane} / {wszystkie}";
                }
                return pliki;
            }
        }

        public List<DaneZPliku> PobierzZawartoscPliku(Guid idPliku)
        {
            using (var db = Polacz())
                return db.Table<DaneZPliku>().Where(x => x.IdPliku == idPliku).ToList();
        }

        public bool UsunPlikZZawartoscia(Guid idPliku)
        {
            using (var db = Polacz())
            {
                // Entries are deleted before their header in one transaction; true is returned
                // whenever no exception is thrown.
                db.RunInTransaction(() =>
                {
                    db.Table<DaneZPliku>().Delete(x => x.IdPliku == idPliku);
                    db.Delete<Plik>(idPliku);
                });
                return true;
            }
        }

        /// <summary>
        /// True only when exactly one row with that id was removed.
        /// </summary>
        public bool UsunWpisZPlikiu(Guid idWpisu)
        {
            using (var db = Polacz())
                return db.Delete<DaneZPliku>(idWpisu) == 1;
        }

        public bool EdycjaWpisu(Guid idWpisu, string kodKreskowy)
        {
            using (var db = Polacz())
            {
                var wpis = db.Find<DaneZPliku>(idWpisu);
                if (wpis == null)
                    return false;
                // Zmieniony kod nie jest już zeskanowany
                wpis.KodKreskowy = kodKreskowy;
                wpis.Zeskanowano = false;
                wpis.DataZeskanowania = null;
                return db.Update(wpis) == 1;
            }
        }

        /// <summary>
        /// Adds one code without checking whether the file already holds an equal code.
        /// </summary>
        public bool DodajWpisDoPliku(Guid idPliku, string kodKreskowy)
        {
            using (var db = Polacz())
                return db.Insert(new DaneZPliku { Id = Guid.NewGuid(), IdPliku = idPliku, KodKreskowy = kodKreskowy }) == 1;
        }

        /// <summary>
        /// Returns (found, already scanned). Example: an unknown code gives (false, false); a first
        /// scan stamps the current time and gives (true, false); a repeat gives (true, true) and
        /// keeps the first time. If a code occurs twice in a file, only the first row found is
        /// checked.
        /// </summary>
        public (bool, bool) ZeskanowanoKodZPliku(Guid idPliku, string kodKreskowy)
        {
            using (var db = Polacz())
            {
                var wpis = db.Table<DaneZPliku>().Where(x => x.IdPliku == idPliku && x.KodKreskowy == kodKreskowy).FirstOrDefault();
                if (wpis == null)
                    return (false, false);
                if (wpis.Zeskanowano)
                    return (true, true);
                wpis.Zeskanowano = true;
                wpis.DataZeskanowania = DateTime.Now;
                db.Update(wpis);
                return (true, false);
            }
        }

        public (int?, int?) IloscKodow(Guid idPliku)
        {
            using (var db = Polacz())
                return IloscKodow(db, idPliku);
        }

        /// <summary>
        /// Runs two count queries over the same filter: scanned rows, then all rows. Both values
        /// are always set despite the nullable types.
        /// </summary>
        private static (int?, int?) IloscKodow(SQLiteConnection db, Guid idPliku)
        {
            var wpisy = db.Table<DaneZPliku>().Where(x => x.IdPliku == idPliku);
            return (wpisy.Where(x => x.Zeskanowano).Count(), wpisy.Count());
        }

        public Models.DTO.Eksport.Plik PobierzDaneDoEksportu(Guid idPliku)
        {
            using (var db = Polacz())
            {
                // Null when no header has this id; ExcelService then returns an empty path.
                var plik = db.Find<Plik>(idPliku);
                if (plik == null)
                    return null;
                return new Models.DTO.Eksport.Plik { Nazwa = plik.Nazwa, Wpisy = db.Table<DaneZPliku>().Where(x => x.IdPliku == idPliku).ToList() };
            }
        }

        #endregion
    }
}
