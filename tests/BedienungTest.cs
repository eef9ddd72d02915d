/*
 * Tests that drive the main window's settings against the register stub. Each test connects
 * through the Fenstertest helpers and changes widgets as an operator would. It then checks the
 * serial commands the stub logged and the widgets' resulting state. Laserseite connects, waits for
 * one poll round, enters user mode 2 and shows page 1, so most tests start with the laser page
 * editable. Register lines passed to Laserseite or Verbinden override the defaults for that test
 * only, because each test gets its own Geraet, which TearDown disposes.
 */
using System;
using Gtk;
using NUnit.Framework;

namespace astatine
{
	// Einstellungen aus dem Fenster gegen den Stand-in
	[TestFixture]
	public class BedienungTest : Fenstertest
	{
		/// <summary>
		/// Each argument is "command -&gt; answer", or just "command" when the answer is OK. "P3 20
		/// -&gt; ERROR" splits into "P3 20" and "ERROR". On failure the whole stub log is shown,
		/// and the search covers that whole log, so the order of the arguments is not checked
		/// against the order of sending.
		/// </summary>
		void Erhielt (params string[] befehle)
		{
			foreach (string befehl in befehle) {
				string[] teile = befehl.Split (new string[] { " -> " }, StringSplitOptions.None);
				Assert.IsTrue (geraet.Erhielt (teile[0], teile.Length > 1 ? teile[1] : "OK"), befehl + "\n" + geraet.Ausgabe ());
			}
		}

		/// <summary>
		/// Page 1 stays insensitive until user mode 2. The stub was started with code 4711, so P13
		/// 4711 is stored as 2 and G13 reads 2, while an empty code is stored as 1.
		/// </summary>
		[Test]
		public void Benutzermodus ()
		{
			Verbinden ();
			Assert.IsFalse (W<Notebook> ("notebook1").GetNthPage (1).Sensitive);
			Benutzermodus ("4711");
			Erhielt ("P13 4711", "G13 -> 2");
			Assert.IsTrue (W<Notebook> ("notebook1").GetNthPage (1).Sensitive);
			// Ein leerer Code gibt Benutzermodus 1
			Benutzermodus ("");
			Assert.IsFalse (W<Notebook> ("notebook1").GetNthPage (1).Sensitive);
		}

		/// <summary>
		/// Each click of the toggle sends register 1 its new state and swaps the button label.
		/// </summary>
		[Test]
		public void LaserAnAus ()
		{
			Verbinden ();
			Klicken ("LaserAnAus");
			Erhielt ("P1 1");
			Assert.AreEqual ("Laser Aus", W<ToggleButton> ("LaserAnAus").Label);
			Klicken ("LaserAnAus");
			Erhielt ("P1 0");
			Assert.AreEqual ("Laser An", W<ToggleButton> ("LaserAnAus").Label);
		}

		// Betriebsmodus und die Bereiche aus den Registern 201 bis 208
		[Test]
		public void Betriebsmodus ()
		{
			// Marking the range registers read-only keeps these values fixed even if the window
			// writes to them, so the spin ranges can only come from the device.
			Laserseite ("201 25 ro", "202 1.5 ro", "203 60 ro", "204 5000 ro", "205 70 ro", "206 90000 ro", "207 2 ro", "208 9000 ro");
			W<ComboBox> ("combobox_Betriebsmodus").Active = 2;
			// The asserted commands show the mode number sent is the combo index plus two: index 2
			// sends P2 4, index 4 sends P2 6 and index 1 sends P2 3.
			Erhielt ("P2 4");
			double min, max;
			W<SpinButton> ("spinbutton_Sollstrom").GetRange (out min, out max);
			Assert.AreEqual (25, max);
			W<SpinButton> ("spinbutton_Biasstrom").GetRange (out min, out max);
			Assert.AreEqual (1.5, max);
			W<SpinButton> ("spinbutton_Pulsdauer").GetRange (out min, out max);
			Assert.AreEqual (new double[] { 60, 5000 }, new double[] { min, max });
			W<SpinButton> ("spinbutton_Pulspause").GetRange (out min, out max);
			Assert.AreEqual (new double[] { 70, 90000 }, new double[] { min, max });
			W<SpinButton> ("spinbutton_Pulsfrequenz").GetRange (out min, out max);
			Assert.AreEqual (new double[] { 2, 9000 }, new double[] { min, max });
		}

		[Test]
		public void Stroeme ()
		{
			Laserseite ();
			W<ComboBox> ("combobox_Betriebsmodus").Active = 4;
			Erhielt ("P2 6");
			Eingeben ("spinbutton_Sollstrom", 20);
			Eingeben ("spinbutton_Biasstrom", 1);
			Eingeben ("spinbutton_GrenzstromPuls", 40);
			Eingeben ("spinbutton_GrenzstromCW", 35);
			W<ComboBox> ("combobox_VorgabeStrom").Active = 1;
			Eingeben ("spinbutton_Vorpulsstrom", 7);
			Eingeben ("spinbutton_Vorpulsdauer", 30);
			Eingeben ("spinbutton_Softstart_Startstrom", 2);
			Eingeben ("spinbutton_Softstart_Inkrement", 0.25);
			// P100 1 comes from selecting index 1 in combobox_VorgabeStrom rather than from a spin
			// button.
			Erhielt ("P3 20", "P4 1", "P9 40", "P8 35", "P100 1", "P15 7", "P16 30", "P17 2", "P18 0.25");
		}

		[Test]
		public void SoftstartInvertiert ()
		{
			// Register 19 holds 0, yet the checkbox shows active, and clicking it off sends 1, so
			// the box and the register are inverted.
			Laserseite ("19 0");
			Assert.IsTrue (Warte (() => W<CheckButton> ("checkbutton_Softstart").Active));
			Klicken ("checkbutton_Softstart");
			Erhielt ("P19 1");
		}

		// Ablehnung: das Widget zeigt wieder den Wert des Geraets
		[Test]
		public void Ablehnung ()
		{
			// The read-only register makes the stub answer P3 20 with ERROR, after which the spin
			// button must show the device value 10 again rather than the entered 20.
			Laserseite ("3 10 ro");
			Assert.IsTrue (Warte (() => W<SpinButton> ("spinbutton_Sollstrom").Value == 10));
			Eingeben ("spinbutton_Sollstrom", 20);
			Erhielt ("P3 20 -> ERROR");
			Assert.AreEqual (10, W<SpinButton> ("spinbutton_Sollstrom").Value);
		}

		// Pulse und die Pockels-Bereiche, die Pulspause und Pulsdauer folgen
		[Test]
		public void Pulse ()
		{
			Laserseite ();
			W<ComboBox> ("combobox_Betriebsmodus").Active = 1;
			Eingeben ("spinbutton_Pulsdauer", 300);
			Eingeben ("spinbutton_Pulspause", 2000);
			Eingeben ("spinbutton_Burstanzahl", 5);
			Klicken ("radiobutton_Pulsfrequenz");
			Eingeben ("spinbutton_Pulsfrequenz", 400);
			Erhielt ("P2 3", "P5 300", "P6 2000", "P60 5", "P12 1", "P7 400");
			double min, max;
			W<SpinButton> ("spinbutton_Pockeltimestart").GetRange (out min, out max);
			// The expected range follows the entered pulse values: -300 is minus the 300 pulse
			// duration, 1900 is 100 below the 2000 pause, and the hold maximum equals the pause.
			Assert.AreEqual (new double[] { -300, 1900 }, new double[] { min, max });
			W<SpinButton> ("spinbutton_Pockeltimehold").GetRange (out min, out max);
			Assert.AreEqual (2000, max);
		}

		[Test]
		public void TriggerUndSicherheit ()
		{
			Laserseite ();
			W<ComboBox> ("combobox_TriggerModus").Active = 1;
			W<ComboBox> ("combobox_Triggerflanke").Active = 1;
			Eingeben ("spinbutton_WartezeitSoftwarewatchdog", 20);
			Klicken ("checkbutton_ShutterEnable");
			Klicken ("checkbutton_Maske_Softwarewatchdog");
			Klicken ("checkbutton_Maske_Shutter");
			// Clicking checkbutton_ShutterEnable sends P101 0, so this register is written with 0
			// when that box is clicked.
			Erhielt ("P102 1", "P103 1", "P107 20", "P101 0", "P132 1", "P130 1");
		}

		[Test]
		public void TriggerverzoegerungIn25us ()
		{
			Laserseite ();
			// The spin shows 100 before any input, and entering 250 sends 10, so the window
			// divides by 25 before writing register 104.
			Assert.IsTrue (Warte (() => W<SpinButton> ("spinbutton_TriggerPulsverzoegerung").Value == 100));
			Eingeben ("spinbutton_TriggerPulsverzoegerung", 250);
			Erhielt ("P104 10");
		}

		// Laser extern und Gating schliessen sich aus
		[Test]
		public void LaserExternLoeschtGating ()
		{
			Laserseite ();
			Klicken ("checkbutton_Gating");
			Erhielt ("P110 1");
			Klicken ("checkbutton_LaserExtern");
			// Switching laser extern on also writes 0 to the gating register, and the window then
			// clears the gating checkbox.
			Erhielt ("P110 0", "P108 1");
			Assert.IsFalse (W<CheckButton> ("checkbutton_Gating").Active);
		}

		[Test]
		public void PockelsZelle ()
		{
			Laserseite ();
			Eingeben ("spinbutton_Pockeltimestart", 10);
			Eingeben ("spinbutton_Pockeltimehold", 200);
			Klicken ("checkbutton_Pockelinvert");
			W<ComboBox> ("combobox_Delayflanke").Active = 1;
			Klicken ("checkbutton_Gating2");
			Eingeben ("spinbutton_Pockeltimestart2", 11);
			Eingeben ("spinbutton_Pockeltimehold2", 201);
			Klicken ("checkbutton_Pockelinvert2");
			Klicken ("checkbutton_Gating3");
			Eingeben ("spinbutton_Pockeltimestart3", 12);
			Eingeben ("spinbutton_Pockeltimehold3", 202);
			Klicken ("checkbutton_Pockelinvert3");
			Erhielt ("P111 10", "P112 200", "P113 1", "P123 1", "P115 1", "P116 11", "P117 201", "P118 1",
				"P119 1", "P120 12", "P121 202", "P122 1");
		}

		// Eine neue serielle Geschwindigkeit oeffnet den Port neu
		[Test]
		public void Schnittstellen ()
		{
			Laserseite ();
			Eingeben ("spinbutton_CANIDSend", 100);
			Eingeben ("spinbutton_CANIDReceive", 101);
			Eingeben ("spinbutton_CANIDBroadcast", 102);
			W<ComboBox> ("combobox_CANGeschwindigkeit").Active = 2;
			W<ComboBox> ("combobox_SerielleGeschwindigkeit").Active = 7;
			// CAN index 2 is sent as 250, and serial index 7 is sent as 115200.
			Erhielt ("P150 100", "P151 101", "P152 102", "P153 250", "P154 115200");
			// Der Stand-in gibt "QUIET -> 1" erst nach seiner Antwort aus: auf die zweite Zeile warten
			Func<int> quiet = () => geraet.Ausgabe ().Split (new string[] { "QUIET -> 1" }, StringSplitOptions.None).Length - 1;
			Warte (() => quiet () >= 2);
			// The result of Warte is not checked, but this exact count fails on fewer than 2 QUIET
			// lines and also on a third one. The status must then carry the new speed 115200.
			Assert.AreEqual (2, quiet (), geraet.Ausgabe ());
			StringAssert.EndsWith (", 115200: Verbunden.", Status ());
		}

		[Test]
		public void Fram ()
		{
			Verbinden ();
			W<MenuItem> ("menuitem_Fram").Activate ();
			// The stub answers register 14 with OK without storing anything, so only the command
			// itself is checked.
			Erhielt ("P14 0");
		}

		[Test]
		public void Diagnose ()
		{
			Verbinden ();
			W<CheckMenuItem> ("menuitem_Diagnose").Active = true;
			Assert.IsTrue (W<Table> ("table_Diagnose").Visible);
			// The poll fills the diagnosis fields asynchronously, so the test waits for the first
			// one. The expected texts are formatted in the current culture, like the window's.
			Assert.IsTrue (Warte (() => W<Entry> ("entry_Serviceaufrufe").Text == "3"));
			Assert.AreEqual (25.0.ToString ("#0.0#"), W<Entry> ("entry_Verlustleistung").Text);
			Assert.AreEqual ((-11.9).ToString ("#0.0#"), W<Entry> ("entry_MessungNeg12V").Text);
			W<CheckMenuItem> ("menuitem_Diagnose").Active = false;
			Assert.IsFalse (W<Table> ("table_Diagnose").Visible);
		}

		// Trennen, Beenden ueber das Menue und ueber das Schliessen des Fensters
		[Test]
		public void TrennenUndBeenden ()
		{
			Verbinden ();
			W<MenuItem> ("menuitem_Disconnect").Activate ();
			StringAssert.EndsWith (": Nicht verbunden.", Status ());
			Assert.IsFalse (W<Schnittstelle> ("mySchnittstelle").IsOpen);
			Assert.IsFalse (W<System.Timers.Timer> ("getValueTimer").Enabled);
			MenuItem beenden = null;
			// The quit item has no bound field, so it is found among the siblings of the
			// disconnect item by its label text.
			foreach (Widget w in ((Menu)W<MenuItem> ("menuitem_Disconnect").Parent).Children)
				if (Finde<Label> ((Container)w, l => l.Text == "Beenden") != null)
					beenden = (MenuItem)w;
			// Both ways of ending are tried in turn: the menu item, and a delete event sent to the
			// main window.
			System.Action[] schliessen = { () => beenden.Activate (),
				() => W<Window> ("mainwindow").ProcessEvent (Gdk.EventHelper.New (Gdk.EventType.Delete)) };
			foreach (System.Action a in schliessen) {
				W<MenuItem> ("menuitem_Connect").Activate ();
				Assert.IsTrue (W<Schnittstelle> ("mySchnittstelle").IsOpen);
				// The close action is scheduled 100 ms ahead because it has to run inside the main
				// loop that Application.Run starts below.
				GLib.Timeout.Add (100, delegate {
					a ();
					return false;
				});
				// Falls das Programm nicht endet, beendet der Test die Hauptschleife
				uint notfall = GLib.Timeout.Add (5000, delegate {
					Application.Quit ();
					return false;
				});
				Application.Run ();
				// Removing the emergency timeout keeps it from ending the loop of the next
				// iteration. The port must be closed however the loop ended.
				GLib.Source.Remove (notfall);
				Assert.IsFalse (W<Schnittstelle> ("mySchnittstelle").IsOpen);
			}
		}
	}
}
