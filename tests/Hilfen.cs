// Hilfen fuer die Tests: das Hauptfenster wie im Programm bauen, seine Widgets lesen,
// die Hauptschleife laufen lassen und modale Dialoge bedienen.
using System;
using System.Reflection;
using System.Threading;
using Gtk;
using NUnit.Framework;

namespace astatine
{
	public class Fenstertest
	{
		protected MainWindow fenster;
		protected Geraet geraet;

		[TestFixtureSetUp]
		public void GtkStarten ()
		{
			Application.Init ();
		}

		[SetUp]
		public void FensterBauen ()
		{
			fenster = new MainWindow ();
			Warte (() => W<Window> ("mainwindow").Visible);
		}

		[TearDown]
		public void FensterSchliessen ()
		{
			if (W<MenuItem> ("menuitem_Disconnect").Sensitive)
				W<MenuItem> ("menuitem_Disconnect").Activate ();
			W<Window> ("mainwindow").Destroy ();
			Warte (() => false, 100);
			if (geraet != null)
				geraet.Dispose ();
			geraet = null;
		}

		// Gebundenes Widget (oder anderes Feld) des Fensters
		protected T W<T> (string name)
		{
			return Feld<T> (fenster, name);
		}

		protected static T Feld<T> (object objekt, string name)
		{
			FieldInfo feld = objekt.GetType ().GetField (name, BindingFlags.NonPublic | BindingFlags.Instance);
			return (T)feld.GetValue (objekt);
		}

		// Laesst die Hauptschleife laufen, bis die Bedingung gilt oder die Zeit um ist
		protected static bool Warte (Func<bool> bedingung, int ms = 10000)
		{
			DateTime ende = DateTime.Now.AddMilliseconds (ms);
			while (DateTime.Now < ende) {
				while (Application.EventsPending ())
					Application.RunIteration (false);
				if (bedingung ())
					return true;
				Thread.Sleep (10);
			}
			return bedingung ();
		}

		// Bedient den naechsten sichtbaren Dialog des Typs T, sobald er laeuft
		protected static void ImDialog<T> (Action<T> schritte) where T : Dialog
		{
			GLib.Timeout.Add (50, delegate {
				foreach (Window w in Window.ListToplevels ()) {
					if (w is T && w.Visible) {
						schritte ((T)w);
						return false;
					}
				}
				return true;
			});
		}

		// Erstes Widget des Typs T unter c, fuer das die Bedingung gilt
		protected static T Finde<T> (Container c, Func<T, bool> bedingung) where T : Widget
		{
			foreach (Widget w in c.Children) {
				if (w is T && bedingung ((T)w))
					return (T)w;
				T gefunden = (w is Container) ? Finde<T> ((Container)w, bedingung) : null;
				if (gefunden != null)
					return gefunden;
			}
			return null;
		}

		protected static Button Knopf (Container c, string beschriftung)
		{
			return Finde<Button> (c, b => b.Label == beschriftung);
		}

		// Text des Statusbalkens, wie ihn der Bediener sieht
		protected string Status ()
		{
			return Finde<Label> (W<Statusbar> ("statusbar1"), l => true).Text;
		}

		// Verbindungseinstellungen ueber das Menue: Name eintippen, Apply
		protected void Einstellen (string port)
		{
			ImDialog<connectionDialog> (d => {
				Feld<ComboBoxEntry> (d, "Schnittstellenname").Entry.Text = port;
				Knopf (d, Stock.Apply).Click ();
			});
			W<MenuItem> ("menuitem_Connectionsettings").Activate ();
		}

		// Stand-in starten (Registerzeilen ueberschreiben stubs/register.txt), einstellen, verbinden
		protected void Verbinden (params string[] register)
		{
			geraet = new Geraet (register);
			Einstellen (geraet.Port);
			W<MenuItem> ("menuitem_Connect").Activate ();
		}

		// Benutzermodus ueber das Menue: Code eintippen, OK
		protected void Benutzermodus (string code)
		{
			ImDialog<Dialog> (d => {
				Finde<Entry> (d, e => true).Text = code;
				Knopf (d, "OK").Click ();
			});
			W<MenuItem> ("menuitem_UserMode").Activate ();
		}

		// Verbinden, Benutzermodus 2, Laserseite zeigen
		protected void Laserseite (params string[] register)
		{
			Verbinden (register);
			// Eine Runde des Pollers abwarten, wie der Bediener die Werte erst sieht
			Assert.IsTrue (Warte (() => geraet.Ausgabe ().Contains ("G16 -> ")));
			Benutzermodus ("4711");
			W<Notebook> ("notebook1").CurrentPage = 1;
			Assert.IsTrue (Warte (() => W<Notebook> ("notebook1").GetNthPage (1).Sensitive));
		}

		// Fokus wie beim Bediener: Zeiger ins Fenster, dann das Widget
		protected void Fokus (Widget w)
		{
			Window haupt = W<Window> ("mainwindow");
			int x, y;
			haupt.GdkWindow.GetOrigin (out x, out y);
			haupt.Display.WarpPointer (haupt.Screen, x + 10, y + 10);
			Assert.IsTrue (Warte (() => haupt.HasToplevelFocus));
			w.GrabFocus ();
			Assert.IsTrue (w.HasFocus);
		}

		protected void Eingeben (string spinbutton, double wert)
		{
			Fokus (W<SpinButton> (spinbutton));
			W<SpinButton> (spinbutton).Value = wert;
		}

		protected void Klicken (string knopf)
		{
			Fokus (W<Button> (knopf));
			W<Button> (knopf).Click ();
		}
	}
}
