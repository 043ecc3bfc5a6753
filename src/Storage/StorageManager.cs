/*
 * Thin wrapper over the cross-platform settings plugin for string and int values. Every call locks
 * the current settings object and swallows any exception. A failed read returns an empty string or
 * 0, the same values used when a key is absent, and a failed write returns false.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;

namespace TicketScanner.Storage
{
	public class StorageManager
	{
		public const string POCHODNIA_KEY = "POCHODNIA";
		public const string AUTOMATYCZNE_SKANOWANIE_KEY = "AUTOMATYCZNE_SKANOWANIE";
		public const string ORIENTACJA_KEY = "ORIENTACJA";
		public const string OSTATNI_BLAD_IOS_KEY = "OSTATNI_BLAD_IOS";
		public const string OSTATNI_EMAIL = "OSTATNI_EMAIL";
		public const string SETTINGS_KEY = "SETTINGS";
		public const string EMAIL_KEY = "EMAIL";
		public const string PELNA_WERSJA_KEY = "PELNA_WERSJA";
		public const string PURCHASE_INAPP_KEY = "PURCHASE_INAPP";
		public const string AKTUALNY_PLIK = "AKTUALNY_PLIK";
		public const string SKANER_SPRZETOWY = "SKANER_SPRZETOWY";

		/// <summary>
		/// This is read on each use; the lock relies on CrossSettings.Current returning the same
		/// object every time.
		/// </summary>
		static ISettings AppSettings => CrossSettings.Current;

		#region Metody
		public static string GetStringSettings(string key)
		{
			try
			{
				lock (AppSettings)
				{
					return AppSettings.GetValueOrDefault(key, string.Empty);
				}
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the plugin's success flag; the callers in StorageGlobal ignore it.
		/// </summary>
		public static bool SetStringSettings(string key, string value)
		{
			try
			{
				lock (AppSettings)
				{
					return AppSettings.AddOrUpdateValue(key, value);
				}
			}
			catch
			{
				return false;
			}
		}

		public static int GetIntSettings(string key)
		{
			try
			{
				lock (AppSettings)
				{
					return AppSettings.GetValueOrDefault(key, 0);
				}
			}
			catch
			{
				return 0;
			}
		}

		public static bool SetIntSettings(string key, int value)
		{
			try
			{
				lock (AppSettings)
				{
					return AppSettings.AddOrUpdateValue(key, value);
				}
			}
			catch
			{
				return false;
			}
		}
		#endregion

	}
}
