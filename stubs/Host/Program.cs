// The start: the phone stand-in shows the program's screen as numbered lines and takes commands
// from standard input.
using System;
using Host;

Telefon.Uruchom();
Console.WriteLine("Polecenia: N (dotknij), N tekst (wpisz / wybierz), back, volume, scan KOD, quit");
while (true)
{
    if (Telefon.Alerty.Count > 0)
    {
        var alert = Telefon.Alerty.Peek();
        Console.WriteLine($"*** {alert.Title}: {alert.Message} [{(alert.Accept == null ? "" : alert.Accept + " / ")}{alert.Cancel}]");
        var odpowiedz = Console.ReadLine();
        if (odpowiedz == null)
            break;
        odpowiedz = odpowiedz.Trim().ToLowerInvariant();
        Telefon.OdpowiedzNaAlert(alert.Accept != null && (odpowiedz == "t" || odpowiedz == "tak" || odpowiedz == alert.Accept.ToLowerInvariant()));
        continue;
    }

    var ekran = Telefon.Ekran();
    Console.WriteLine($"===== {Telefon.Strona.GetType().Name}");
    for (int i = 0; i < ekran.Count; i++)
        Console.WriteLine(ekran[i].Akcja == null ? $"      {ekran[i].Tekst}" : $"{i,4}. {ekran[i].Tekst}");

    var linia = Console.ReadLine()?.Trim();
    if (linia == null || linia == "quit")
        break;
    var czesci = linia.Split(' ', 2);
    if (linia == "back")
        Telefon.Wstecz();
    else if (linia == "volume")
        Telefon.Glosnosc();
    else if (czesci[0] == "scan" && czesci.Length == 2)
        Telefon.Skanuj(czesci[1]);
    else if (int.TryParse(czesci[0], out int n) && n >= 0 && n < ekran.Count && ekran[n].Akcja != null)
        Telefon.Stuknij(ekran[n], czesci.Length == 2 ? czesci[1] : null);
    else
        Console.WriteLine("?");
}
