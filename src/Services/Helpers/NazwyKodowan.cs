namespace TicketScanner.Services.Helpers
{
    /// <summary>
    /// Kodowanie wczytywanych plików (Settings.KodowaniePliku)
    /// </summary>
    public enum NazwyKodowan
    {
        ASCII,
        Unicode
    }
}
