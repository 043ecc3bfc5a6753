namespace TicketScanner.Models.Enums
{
    /// <summary>
    /// Enumeracja typów eksportowanych
    /// </summary>
    public enum EksportTyp
    {
        /// <summary>
        /// Ordinal values are implicit, so inserting or reordering members changes the stored or
        /// compared numbers of the later ones.
        /// </summary>
        ExcelXls,
        ExcelXlsx,
        CSV,
        Json,
        XML
    };

    /// <summary>
    /// Enumeracja orientacji oraz ustawień aplikacji
    /// </summary>
    public enum Orientacja
    {
        Portret,        //Orientacja pionowa
        Krajobraz       //Orientacja pozioma
    };

    /// <summary>
    /// Enumeracja zawierąca możliwości wysyłania pliku
    /// </summary>
    public enum WyslijPlik
    {
        /// <summary>
        /// None comes first, so it is the default value of an unset WyslijPlik.
        /// </summary>
        None,
        DoPliku,
        Email,
        Udostepnij
    };

}
