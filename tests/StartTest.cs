/*
 * Checks the main window before any device is connected, and the connection settings dialog
 * reached through its menu. The dialog is driven with ImDialog, which polls every 50 ms for a
 * visible dialog and then runs the given steps. These steps are scheduled before the menu item is
 * activated, so the poll is already running when the dialog appears.
 */
using System;
using Gtk;
using NUnit.Framework;

namespace astatine
{
	[TestFixture]
	public class StartTest : Fenstertest
	{
		// Das Hauptfenster aus der Ressource, Laserseite gesperrt, Verbinden grau
		[Test]
		public void Start ()
		{
			StringAssert.EndsWith ("1.3", W<Window> ("mainwindow").Title);
			Notebook seiten = W<Notebook> ("notebook1");
			Assert.IsTrue (seiten.GetNthPage (0).Visible && seiten.GetNthPage (1).Visible);
			Assert.IsFalse (seiten.GetNthPage (2).Visible || seiten.GetNthPage (3).Visible);
			Assert.IsFalse (seiten.GetNthPage (1).Sensitive);
			Assert.IsFalse (W<MenuItem> ("menuitem_Connect").Sensitive);
			// CW ist entfernt, ohne dass OnBetriebsmodusChanged beim Start abbricht
			Assert.AreEqual (-1, W<ComboBox> ("combobox_Betriebsmodus").Active);
		}

		// Name eintippen und Apply uebernimmt die Einstellungen
		[Test]
		public void Verbindungseinstellungen ()
		{
			Einstellen ("/tmp/ttyTest");
			Assert.AreEqual ("/tmp/ttyTest, 57600: Nicht verbunden.", Status ());
			Assert.IsTrue (W<MenuItem> ("menuitem_Connect").Sensitive);
		}

		[Test]
		public void LeererNameSperrtApply ()
		{
			// This starts true so the test fails if the dialog steps never ran.
			bool applyAktiv = true;
			ImDialog<connectionDialog> (d => {
				Feld<ComboBoxEntry> (d, "Schnittstellenname").Entry.Text = "";
				applyAktiv = Knopf (d, Stock.Apply).Sensitive;
				Knopf (d, Stock.Cancel).Click ();
			});
			W<MenuItem> ("menuitem_Connectionsettings").Activate ();
			// With an empty name Apply is insensitive, and after Cancel the connect item stays
			// grey.
			Assert.IsFalse (applyAktiv);
			Assert.IsFalse (W<MenuItem> ("menuitem_Connect").Sensitive);
		}
	}
}
