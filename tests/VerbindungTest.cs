/*
 * Checks connecting, reconnecting and the values the poller shows, using the Fenstertest helpers
 * with a fresh stub per test. Expected numbers are formatted in the current culture, like the
 * window's own text. Extra register lines replace the stub defaults so that another device can be
 * simulated.
 */
using System;
using Gtk;
using NUnit.Framework;

namespace astatine
{
	[TestFixture]
	public class VerbindungTest : Fenstertest
	{
		/// <summary>
		/// Reads column 0 of row n of the combo's model, so the text of a row can be checked even
		/// when that row is not the active one.
		/// </summary>
		string Zeile (ComboBox box, int n)
		{
			TreeIter zeile;
			box.Model.IterNthChild (out zeile, n);
			return (string)box.Model.GetValue (zeile, 0);
		}

		// Geraetedaten, Zusatzmodule und Modi nach dem Verbinden
		[Test]
		public void Verbindungsaufbau ()
		{
			Verbinden ();
			StringAssert.EndsWith (", 57600: Verbunden.", Status ());
			Assert.AreEqual ("10234", W<Entry> ("entry_Seriennummer").Text);
			Assert.AreEqual (1.9.ToString (), W<Entry> ("entry_Softwareversion").Text);
			Assert.AreEqual (2.1.ToString (), W<Entry> ("entry_Flashversion").Text);
			Assert.AreEqual ("Astatine\nTriggererweiterung\nMessmodul\n", W<TextView> ("textview_Addons").Buffer.Text);
			Assert.IsTrue (W<Frame> ("frame_Triggererweiterung").Visible && W<Table> ("table_Messmodul").Visible);
			ComboBox modi = W<ComboBox> ("combobox_Betriebsmodus");
			Assert.AreEqual ("Puls", modi.ActiveText);
			// Index 4 is the fifth entry.
			Assert.AreEqual ("Modus 6", Zeile (modi, 4));
			// Ein zweites Verbinden haengt Modus 6 nicht noch einmal an
			W<MenuItem> ("menuitem_Disconnect").Activate ();
			W<MenuItem> ("menuitem_Connect").Activate ();
			// After disconnecting and connecting again the list still holds five modes, so the
			// mode added on connect is not added twice.
			Assert.AreEqual (5, modi.Model.IterNChildren ());
			StringAssert.EndsWith ("Verbunden.", Status ());
		}

		[Test]
		public void AndereRegisterdatei ()
		{
			// With these overriding lines the window must show serial number 777, no add-ons, four
			// modes and no burst count.
			Verbinden ("50 777", "57 0", "214 2");
			Assert.AreEqual ("777", W<Entry> ("entry_Seriennummer").Text);
			Assert.AreEqual ("", W<TextView> ("textview_Addons").Buffer.Text);
			Assert.IsFalse (W<Frame> ("frame_Triggererweiterung").Visible || W<Table> ("table_Messmodul").Visible);
			Assert.AreEqual (4, W<ComboBox> ("combobox_Betriebsmodus").Model.IterNChildren ());
			Assert.IsFalse (W<VBox> ("vbox_Burstanzahl").Visible);
		}

		[Test]
		public void PortFehlt ()
		{
			// The directory does not exist, so opening the port fails; the status keeps "Nicht
			// verbunden", the error text starts with "Verbinden: " and connecting stays possible.
			Einstellen ("/tmp/gibt-es-nicht/laser");
			W<MenuItem> ("menuitem_Connect").Activate ();
			Assert.AreEqual ("/tmp/gibt-es-nicht/laser, 57600: Nicht verbunden.", Status ());
			StringAssert.StartsWith ("Verbinden: ", W<TextView> ("textview_ErrorDescription").Buffer.Text);
			Assert.IsTrue (W<MenuItem> ("menuitem_Connect").Sensitive);
		}

		// Der Poller zeigt die Messwerte
		[Test]
		public void Messwerte ()
		{
			Verbinden ();
			Assert.IsTrue (Warte (() => W<Entry> ("entry_ReglerTemperatur").Text != ""));
			// The poller fills the fields one after another, so the test also waits for a later
			// field before reading the others.
			Assert.IsTrue (Warte (() => W<Entry> ("entry_ElektrischeLeistung").Text == 25.0.ToString ("#0.0#")));
			Assert.AreEqual (12.5.ToString ("#0.0##"), W<Entry> ("entry_Iststrom").Text);
			Assert.AreEqual (2.0.ToString ("#0.0##"), W<Entry> ("entry_Lastspannung").Text);
			Assert.AreEqual (35.5.ToString ("#0.0"), W<Entry> ("entry_ReglerTemperatur").Text);
			Assert.AreEqual ("1500h 45min", W<Entry> ("entry_Betriebszeit").Text);
			Assert.AreEqual ("120h 30min", W<Entry> ("entry_Laseranzeit").Text);
			Assert.AreEqual (1.25.ToString ("#0.0#"), W<Entry> ("entry_Analog1").Text);
			Assert.AreEqual (2.5.ToString ("#0.0#"), W<Entry> ("entry_Analog2").Text);
		}

		// Fehler 9 mit seinem Text, Loeschen schickt P10 0 und leert die Felder
		[Test]
		public void FehlerAnzeigenUndLoeschen ()
		{
			Verbinden ("10 9");
			string hilfe;
			// The expected text and help come from the same parameter.Fehler lookup that the
			// window uses for error 9.
			string text = parameter.Fehler (9, out hilfe);
			Assert.IsTrue (Warte (() => W<Entry> ("entry_ErrorText").Text == text));
			Assert.AreEqual (hilfe, W<TextView> ("textview_ErrorDescription").Buffer.Text);
			Knopf (W<Window> ("mainwindow"), "Fehler löschen").Click ();
			Assert.IsTrue (geraet.Erhielt ("P10 0"));
			Assert.AreEqual ("", W<Entry> ("entry_ErrorText").Text);
			Assert.AreEqual ("", W<TextView> ("textview_ErrorDescription").Buffer.Text);
		}
	}
}
