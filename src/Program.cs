/*
 * Keeps two event logs and hands them out in turn. Each read of Log.Instancja switches between the
 * two, so successive messages land in alternating lists. Main logs a start message, a message from
 * a nested class and a shutdown message, then saves. Zapisz writes both lists to their own files,
 * whichever instance it is called on.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Singleton {
    class Program {
        static void Main(string[] args) {
            // First read of Instancja: state is Żadna, so this message goes to instancja1.
            Log.Instancja.Dodaj("Uruchomienie aplikacji");
            var daleko = new DalekaIGłębokaKlasa();
            daleko.Metoda();
            Log.Instancja.Dodaj("Zamykanie aplikacji");
            // This is the fourth read, so it returns instancja2, but Zapisz still saves both logs.
            Log.Instancja.Zapisz();
        }

        private class DalekaIGłębokaKlasa {
            public void Metoda() {
                Log.Instancja.Dodaj("DalekaKlasa.Metoda");
            }
        }

        enum KtóraInstancja { Żadna, Pierwsza, Druga };
        private class Log {
            private static Log instancja1 = null;
            private static Log instancja2 = null;
            private static KtóraInstancja któraInstancja = 
                KtóraInstancja.Żadna;
            public static Log Instancja {
                get {
                    // Reads alternate. Żadna or Druga gives instancja1 and moves to Pierwsza;
                    // Pierwsza gives instancja2 and moves to Druga. So in Main the messages go to
                    // log 1, log 2, log 1.
                    switch (któraInstancja) {
                        case KtóraInstancja.Żadna:
                        case KtóraInstancja.Druga:
                            // Each instance is created on its first use, so the constructor
                            // message prints at most twice.
                            if (instancja1 == null) instancja1 = new Log();
                            któraInstancja = KtóraInstancja.Pierwsza;
                            return instancja1;
                        case KtóraInstancja.Pierwsza:
                            if (instancja2 == null) instancja2 = new Log();
                            któraInstancja = KtóraInstancja.Druga;
                            return instancja2;
                        default:
                            throw new Exception("Tak nie może być!");
                    }
                }
            }

            private List<string> komunikaty = new List<string>();
            private const string nazwaPliku1 = "log1.txt";
            private const string nazwaPliku2 = "log2.txt";
            private Log() {
                Console.WriteLine("Rejestr zdarzeń został utworzony");
            }

            public void Dodaj(string komunikat) {
                // The timestamp uses the current culture's default date format.
                komunikaty.Add(DateTime.Now.ToString() + " - " + komunikat);
            }

            public void Zapisz() {
                try {
                    if (instancja1 != null) File.WriteAllLines(nazwaPliku1, instancja1.komunikaty);
                    if (instancja2 != null) File.WriteAllLines(nazwaPliku2, instancja2.komunikaty);
                } catch (Exception ex) {
                    // Keeps the original I/O error as the inner exception.
                    throw new Exception("Błąd podczas zapisu pliku", ex);
                }
            }
        }
    }
}
