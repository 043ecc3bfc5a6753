/*
 * Typed application settings over StorageManager's string and int store. Objects are kept as JSON
 * strings, flags as 1 or 0 and the enum as its int, and an empty string in a key means no value.
 * Each getter reads the store every time, so objects come back as new instances, and changes made
 * to a returned object are kept only once it is assigned back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TicketScanner.Models;
using TicketScanner.Models.Enums;
using ZXing;

namespace TicketScanner.Storage
{
	public static class StorageGlobal
	{
		#region Pola
		public static PurchaseInApp PurchaseInApp
		{
			get
			{
				var str = StorageManager.GetStringSettings(StorageManager.PURCHASE_INAPP_KEY);

				if (!string.IsNullOrEmpty(str))
				{
					return JsonConvert.DeserializeObject<PurchaseInApp>(str);
				}
				else
				{
					// An empty or absent key is written back as an empty string before null is
					// returned.
					StorageManager.SetStringSettings(StorageManager.PURCHASE_INAPP_KEY, String.Empty);
					return null;
				}
			}
			set
			{
				// Null, or an object that serializes to an empty string, stores an empty string,
				// which reads back as null.
				if (value != null && value is PurchaseInApp val)
				{
					var str = JsonConvert.SerializeObject(val);
					if (!string.IsNullOrEmpty(str))
						StorageManager.SetStringSettings(StorageManager.PURCHASE_INAPP_KEY, str);
					else
						StorageManager.SetStringSettings(StorageManager.PURCHASE_INAPP_KEY, string.Empty);
				}
				else
					StorageManager.SetStringSettings(StorageManager.PURCHASE_INAPP_KEY, string.Empty);
			}
		}

		/// <summary>
		/// Null when the key is empty, which setting null stores; a Guid.Empty string stored earlier
		/// still parses to Guid.Empty.
		/// </summary>
		public static Guid? AktualnyPlik
		{
			get
			{
				string str = StorageManager.GetStringSettings(StorageManager.AKTUALNY_PLIK);

				if (!String.IsNullOrEmpty(str))
					return Guid.Parse(str);

				return null;
			}
			set => StorageManager.SetStringSettings(StorageManager.AKTUALNY_PLIK, value == null ? string.Empty : value.ToString());
		}

		public static string OstatnioUzytyAdresEmail
		{
			get => StorageManager.GetStringSettings(StorageManager.OSTATNI_EMAIL);
			set => StorageManager.SetStringSettings(StorageManager.OSTATNI_EMAIL, value);
		}

		public static bool SkanerSprzetowy
		{
			// Only a stored 1 reads as true; a missing key or a failed read gives 0, which is
			// false.
			get => StorageManager.GetIntSettings(StorageManager.SKANER_SPRZETOWY) == 1;
			set => StorageManager.SetIntSettings(StorageManager.SKANER_SPRZETOWY, value ? 1 : 0);
		}

		public static bool Pochodnia
		{
			get => StorageManager.GetIntSettings(StorageManager.POCHODNIA_KEY) == 1;
			set => StorageManager.SetIntSettings(StorageManager.POCHODNIA_KEY, value ? 1 : 0);
		}

		public static bool AutomatyczneSkanowanie
		{
			get => StorageManager.GetIntSettings(StorageManager.AUTOMATYCZNE_SKANOWANIE_KEY) == 1;
			set => StorageManager.SetIntSettings(StorageManager.AUTOMATYCZNE_SKANOWANIE_KEY, value ? 1 : 0);
		}

		public static Orientacja Orientacja
		{
			// A missing key reads as 0, so the getter yields the Orientacja member with value 0,
			// or a bare 0 if no member has that value.
			get => (Orientacja)StorageManager.GetIntSettings(StorageManager.ORIENTACJA_KEY);
			set => StorageManager.SetIntSettings(StorageManager.ORIENTACJA_KEY, (int)value);
		}

		public static bool PelnaWersja
		{
			get => StorageManager.GetIntSettings(StorageManager.PELNA_WERSJA_KEY) == 1;
			set => StorageManager.SetIntSettings(StorageManager.PELNA_WERSJA_KEY, value ? 1 : 0);
		}

		public static Settings Settings
		{
			get
			{
				var str = StorageManager.GetStringSettings(StorageManager.SETTINGS_KEY);

				if (!String.IsNullOrEmpty(str))
				{
					return JsonConvert.DeserializeObject<Settings>(str);
				}
				else
				{
					// When nothing is stored, this builds defaults (ten barcode formats,
					// duplicates blocked, a ';' separator and the ExcelXls export type) and saves
					// them, so later reads deserialize the same values; it returns this instance.
					Settings domyslneUstawienia = new Settings
					{
						ObslugiwaneKody = new List<BarcodeFormat>
						{
							BarcodeFormat.QR_CODE,
							BarcodeFormat.UPC_E,
							BarcodeFormat.CODE_128,
							BarcodeFormat.ITF,
							BarcodeFormat.CODE_93,
							BarcodeFormat.DATA_MATRIX,
							BarcodeFormat.UPC_A,
							BarcodeFormat.EAN_13,
							BarcodeFormat.CODE_39,
							BarcodeFormat.PDF_417
						},
						OdstepMiedzySkanowaniami = 1,
						AutoSkanowanieWeWlasnymTypie = true,
						DzwiekPoZeskanowaniu = true,
						WibracjaPoZeskanowaniu = true,
						BlokujDuplikaty = true,
						KodowaniePliku = 0,
						Separator = ";",
						TypEksportu = EksportTyp.ExcelXls
					};

					str = JsonConvert.SerializeObject(domyslneUstawienia);
					if (!String.IsNullOrEmpty(str))
						StorageManager.SetStringSettings(StorageManager.SETTINGS_KEY, str);

					return domyslneUstawienia;
				}
			}
			set
			{
				// As with PurchaseInApp, assigning null clears the key, so the next read rebuilds
				// and stores the defaults.
				if (value != null && value is Settings val)
				{
					var str = JsonConvert.SerializeObject(val);
					if (!String.IsNullOrEmpty(str))
						StorageManager.SetStringSettings(StorageManager.SETTINGS_KEY, str);
					else
						StorageManager.SetStringSettings(StorageManager.SETTINGS_KEY, String.Empty);
				}
				else
					StorageManager.SetStringSettings(StorageManager.SETTINGS_KEY, String.Empty);

			}
		}
		#endregion
	}
}
