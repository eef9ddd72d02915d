/*
 * Builds the device control window from a Glade description and keeps it in step with a laser
 * driver reached through a Schnittstelle connection. User edits arrive in GTK signal handlers.
 * Each handler writes one parameter with putValue and, when the device refuses, puts the value it
 * reports back into the widget. A one-shot 50 ms timer walks a table of hole* reader delegates,
 * one entry per tick on the GTK thread, so each widget is refreshed from the device in turn. Code
 * that moves a widget detaches that widget's own handler and reattaches it in finally, so the
 * change is not sent back to the device. Connecting must run holeModus before fuelleHoleWertArray,
 * because both the poll table and the mode combo depend on the supported modes read there.
 */
using System;
using System.Threading;
using System.Collections.Specialized;
using Gtk;
using GLib;
using Glade;

namespace astatine {
	/// <summary>
	/// Main window class. Glade autoconnect fills each [Widget] field from the widget of the same
	/// name in gui.glade, so a field name must match its widget name there.
	/// </summary>
	public class MainWindow : Window
	{
		/// <summary>
		/// Statusbar context id. Callers Pop it before they Push, so the bar holds one connection
		/// message at a time.
		/// </summary>
		private const int id = 1;

		#region Glade-Widgets

		[Widget] private Gtk.Statusbar statusbar1;
		/// <summary>
		/// Shared by device error descriptions and by Meldung. Every write replaces the whole
		/// buffer, so the latest text wins.
		/// </summary>
		[Widget] private Gtk.TextView textview_ErrorDescription;
		[Widget] private Gtk.SpinButton spinbutton_Sollstrom;
		[Widget] private Gtk.SpinButton spinbutton_GrenzstromPuls;
		[Widget] private Gtk.SpinButton spinbutton_Pulsdauer;
		[Widget] private Gtk.SpinButton spinbutton_Biasstrom;
		[Widget] private Gtk.SpinButton spinbutton_GrenzstromCW;
		[Widget] private Gtk.SpinButton spinbutton_Pulspause;
		[Widget] private Gtk.SpinButton spinbutton_Pulsfrequenz;
		[Widget] private Gtk.SpinButton spinbutton_TriggerPulsverzoegerung;
		[Widget] private Gtk.SpinButton spinbutton_WartezeitSoftwarewatchdog;
		[Widget] private Gtk.SpinButton spinbutton_Burstanzahl;
		[Widget] private Gtk.SpinButton spinbutton_Vorpulsstrom;
		[Widget] private Gtk.SpinButton spinbutton_Vorpulsdauer;
		/// <summary>
		/// Hidden in the constructor. BetriebsmodusGUIEinstellungen shows it only for modes above 5
		/// that are listed in Betriebsmodi.
		/// </summary>
		[Widget] private Gtk.VBox vbox_Doppelpuls;
		[Widget] private Gtk.VBox vbox_GrenzstromCW;

		/// <summary>
		/// The Glade top-level window, distinct from this Window instance, which is created with an
		/// empty title. Dialogs use it as their parent.
		/// </summary>
		[Widget] private Gtk.Window mainwindow;

		[Widget] private Gtk.MenuItem menuitem_Connectionsettings;
		[Widget] private Gtk.MenuItem menuitem_Connect;
		[Widget] private Gtk.MenuItem menuitem_Disconnect;
		[Widget] private Gtk.MenuItem menuitem_Fram;
		[Widget] private Gtk.MenuItem menuitem_UserMode;
		/// <summary>
		/// Its Active state decides whether the poll skips the diagnostic readers at the front of
		/// the poll table.
		/// </summary>
		[Widget] private Gtk.CheckMenuItem menuitem_Diagnose;

		[Widget] private Gtk.Entry entry_Seriennummer;
		[Widget] private Gtk.Entry entry_Softwareversion;
		[Widget] private Gtk.Entry entry_Flashversion;
		[Widget] private Gtk.Entry entry_Betriebszeit;
		[Widget] private Gtk.TextView textview_Addons;
		[Widget] private Gtk.VBox vbox_Addons;
		/// <summary>
		/// Hidden at start. holeModus shows it when the device reports mode 3 as supported.
		/// </summary>
		[Widget] private Gtk.VBox vbox_Burstanzahl;
		[Widget] private Gtk.Entry entry_Laseranzeit;
		[Widget] private Gtk.Entry entry_ErrorText;
		/// <summary>
		/// Pages 2 and 3 are hidden for good, and page 1 is enabled only in user modes 2 and 3.
		/// </summary>
		[Widget] private Gtk.Notebook notebook1;
		/// <summary>
		/// Entry index i stands for mode Betriebsmodi[i]. After the first entry is removed in the
		/// constructor, index 0 is mode 2.
		/// </summary>
		[Widget] private Gtk.ComboBox combobox_Betriebsmodus;
		[Widget] private Gtk.ComboBox combobox_VorgabeStrom;
		[Widget] private Gtk.ComboBox combobox_TriggerModus;
		[Widget] private Gtk.ComboBox combobox_Triggerflanke;
		[Widget] private Gtk.Entry entry_Iststrom;
		[Widget] private Gtk.Entry entry_Lastspannung;
		[Widget] private Gtk.Entry entry_ElektrischeLeistung;
		[Widget] private Gtk.Entry entry_Verlustleistung;
		[Widget] private Gtk.Entry entry_Vicorspannung;
		[Widget] private Gtk.Entry entry_Vicortemperatur;
		[Widget] private Gtk.Entry entry_Drainspannung;
		[Widget] private Gtk.Entry entry_ReglerTemperatur;
		[Widget] private Gtk.Entry entry_Messung12V;
		[Widget] private Gtk.Entry entry_MessungNeg12V;
		[Widget] private Gtk.Entry entry_Serviceaufrufe;
		[Widget] private Gtk.Entry entry_Analog1;
		[Widget] private Gtk.Entry entry_Analog2;
		/// <summary>
		/// Its label names the action of the next click, not the current state.
		/// </summary>
		[Widget] private Gtk.ToggleButton LaserAnAus;
		[Widget] private Gtk.RadioButton radiobutton_Pulspause;
		[Widget] private Gtk.RadioButton radiobutton_Pulsfrequenz;
		[Widget] private Gtk.Label label_Sollstrom;
		[Widget] private Gtk.Label label_Biasstrom;
		[Widget] private Gtk.Label label_Pulsdauer;
		[Widget] private Gtk.Label label_Pulspause;
		[Widget] private Gtk.Label label_Pulsfrequenz;
		[Widget] private Gtk.Label label_TriggerPulsverzoegerung;
		[Widget] private Gtk.Label label_Pockeltimestart;
		[Widget] private Gtk.Label label_Pockeltimehold;
		/// <summary>
		/// Hidden at start and toggled by the diagnosis menu item. Diagnostic readers query the
		/// device only while it is visible.
		/// </summary>
		[Widget] private Gtk.Table table_Diagnose;
		[Widget] private Gtk.Table table_Messmodul;

		/// <summary>
		/// Shown only when the trigger extension add-on bit is set.
		/// </summary>
		[Widget] private Gtk.Frame frame_Triggererweiterung;

		[Widget] private Gtk.Label label_Softstart;
		[Widget] private Gtk.Label label_Softstart_Startstrom;
		[Widget] private Gtk.Label label_Softstart_Inkrement;

		[Widget] private Gtk.SpinButton spinbutton_Softstart_Startstrom;
		[Widget] private Gtk.SpinButton spinbutton_Softstart_Inkrement;
		[Widget] private Gtk.CheckButton checkbutton_Softstart;
		[Widget] private Gtk.SpinButton spinbutton_Pockeltimehold;
		[Widget] private Gtk.SpinButton spinbutton_Pockeltimestart;
		[Widget] private Gtk.CheckButton checkbutton_Pockelinvert;
		[Widget] private Gtk.SpinButton spinbutton_Pockeltimehold2;
		[Widget] private Gtk.SpinButton spinbutton_Pockeltimestart2;
		[Widget] private Gtk.CheckButton checkbutton_Pockelinvert2;
		[Widget] private Gtk.SpinButton spinbutton_Pockeltimehold3;
		[Widget] private Gtk.SpinButton spinbutton_Pockeltimestart3;
		[Widget] private Gtk.CheckButton checkbutton_Pockelinvert3;

		[Widget] private Gtk.ComboBox combobox_Delayflanke;
		[Widget] private Gtk.Label label_Delayflanke;
		[Widget] private Gtk.EventBox eventbox_Delayflanke;
		[Widget] private Gtk.CheckButton checkbutton_ShutterEnable;
		[Widget] private Gtk.CheckButton checkbutton_LaserExtern;
		[Widget] private Gtk.CheckButton checkbutton_LaserAnTasterAktiv;
		[Widget] private Gtk.CheckButton checkbutton_Gating;
		[Widget] private Gtk.CheckButton checkbutton_Gating2;
		[Widget] private Gtk.CheckButton checkbutton_Gating3;
		[Widget] private Gtk.CheckButton checkbutton_Maske_Softwarewatchdog;
		[Widget] private Gtk.CheckButton checkbutton_Maske_Shutter;

		[Widget] private Gtk.SpinButton spinbutton_CANIDSend;
		[Widget] private Gtk.SpinButton spinbutton_CANIDReceive;
		[Widget] private Gtk.SpinButton spinbutton_CANIDBroadcast;
		[Widget] private Gtk.ComboBox combobox_CANGeschwindigkeit;
		[Widget] private Gtk.ComboBox combobox_SerielleGeschwindigkeit;
		#endregion
		/// <summary>
		/// Signature of each poll entry: read one device parameter and update its widgets. An
		/// ApplicationException counts as a single read error, and any other exception counts as a
		/// lost connection (see holeIndex).
		/// </summary>
		private delegate void holeWert();
		/// <summary>
		/// Poll table built by fuelleHoleWertArray. Entries 0 to 6 are the diagnostic readers that
		/// OnTimerElapsed skips while diagnosis is off, so new diagnostic readers must go at the
		/// front, and the skip bound must grow with them.
		/// </summary>
		private holeWert[] holeWertArray;
		/// <summary>
		/// One-shot timer (AutoReset false). Each read restarts it, so the 50 ms gap runs from the
		/// end of one read to the next tick, and ticks never overlap.
		/// </summary>
		private System.Timers.Timer getValueTimer;
		/// <summary>
		/// Installed add-on bits from INSTADDON, tested with the mask fields. They decide which
		/// optional widgets are shown and which readers are polled.
		/// </summary>
		private BitVector32 Addons;
		/// <summary>
		/// Single-bit masks 1, 2, 4 … 64 built in the constructor, in the same order as the names
		/// listed on connect.
		/// </summary>
		private int maskAstatine;
		private int maskBeryllium;
		private int maskDisplay;
		private int maskNotaustaster;
		private int maskSchluesselschalter;
		private int maskTriggererweiterung;
		private int maskMessmodul;

		/// <summary>
		/// Connection settings copied from the settings dialog on OK. They are used to open the
		/// interface and to build the status text.
		/// </summary>
		private string VerbindungsName = String.Empty;
		private int VerbindungsSpeed;
		private Schnittstelle.SchnittstellenTyp VerbindungsTyp;
		private Schnittstelle mySchnittstelle;
		/// <summary>
		/// Supported-mode bit field from SUPPORTEDMODES: bit n-1 set means mode n is offered. For
		/// example, bit 2 (value 4) is mode 3.
		/// </summary>
		private uint Modes;
		/// <summary>
		/// Mode numbers in mode-combo order, kept ascending so that Array.BinarySearch maps a mode
		/// number back to its combo index. It holds a single zero until the first connect.
		/// </summary>
		int[] Betriebsmodi;

		#region Geraetezugriffsmethoden
		/// <summary>
		/// Hours and minutes arrive in separate poll entries. Both halves are cached so that either
		/// reader can show the combined text.
		/// </summary>
		uint LaserAnMinuten;
		uint LaserAnStunden;
		uint BetriebszeitMinuten;
		uint BetriebszeitStunden;
		/// <summary>
		/// Next poll table index. Reset to 0 on connect and wrapped at the table end in
		/// OnTimerElapsed.
		/// </summary>
		uint IndexToGet;
		#endregion

		/// <summary>
		/// User mode taken from the device's CODE answer. Values 2 and 3 unlock the laser page and
		/// the current limits; any other value locks them.
		/// </summary>
		uint Usermodus;
		double Softwareversion_Controller;
		/// <summary>
		/// Limits read from the device on connect or when a mode is applied. They serve as upper
		/// bounds for spin ranges.
		/// </summary>
		private double Strom_CW_max;
		private double Strom_Puls_max;
		private double Strom_Bias_max;
		private double Pulsdauer_min;
		private double Pulsdauer_max;
		private double Pulspause_min;
		private double Pulspause_max;
		private double Frequenz_min;
		private double Frequenz_max;

		#region Threadsynchronisation
		private uint timercounter;
		/// <summary>
		/// The detach-and-set steps throughout the class run inside this lock.
		/// </summary>
		private object eventLock;
		#endregion

		#region Methoden GUI

		/// <summary>
		/// Loads the window from gui.glade, hides unused pages and sections, starts in the locked
		/// user mode, configures spin ranges and builds the add-on masks. Any failure there quits
		/// the application. The timer is created last and is started only after a successful
		/// connect.
		/// </summary>
		public MainWindow () : base("")
		{
			try {
				// Placeholder so that Betriebsmodi lookups made before the first connect find an
				// entry.
				Betriebsmodi = new int[1];
				//Parameterset Astatine
				Glade.XML gxml =
					new Glade.XML (null, "gui.glade", "mainwindow", "astatine");
				// Autoconnect binds the [Widget] fields and the on_* handlers by name. Every
				// widget access below depends on it.
				gxml.Autoconnect (this);

				// Setze Textzeile des Hauptfensters
				mainwindow.Title = Mono.Unix.Catalog.GetString ("Elnoza Steuersoftware") + " " + Programm.version;

				// Laserstromseiten verstecken, werden fuer das Astatine nicht benoetigt.
				Gtk.Widget vbox_CW = notebook1.GetNthPage (2);
				// CW and remaining pages are hidden by index, so reordering notebook pages in
				// gui.glade changes what gets hidden.
				vbox_CW.Hide ();
				Gtk.Widget vbox_Rest = notebook1.GetNthPage (3);
				vbox_Rest.Hide ();

				// Diagnoseteil als verborgen setzen
				table_Diagnose.Hide ();

				// Burstanzahl ausblenden (falls ein Astatine mit neuem Lasertreiber vorliegt, wird
				// dies im Methode holeModus gemacht
				vbox_Burstanzahl.Visible = false;
				// Betriebsmodus CW keine Option
				combobox_Betriebsmodus.RemoveText (0);
				// Doppel(trigger)puls ausblenden
				vbox_Doppelpuls.Visible = false;
				// Benutzermodus einstellen
				UsermodusGUIEinstellungen (1);

				// Word wrap lets long error descriptions and messages break at spaces inside the
				// view.
				textview_ErrorDescription.WrapMode = Gtk.WrapMode.Word;

				// GUI einstellen
				menuitem_Disconnect.Sensitive = false;
				// Device-dependent items stay off until ConnectGUIEinstellungen enables them.
				// Connect itself waits for the settings dialog to be confirmed.
				menuitem_Connect.Sensitive = false;
				menuitem_Fram.Sensitive = false;
				menuitem_UserMode.Sensitive = false;
				menuitem_Diagnose.Sensitive = false;
				// Set to zero here.
				timercounter = 0;

				eventLock = new object ();
				// Must run after Autoconnect, because it configures the bound spin buttons. The
				// ranges set here hold until a mode setup or a reader narrows them.
				KonfiguriereSpinButtons ();

				// CreateMask() yields 1, and each later call doubles the given mask, so the masks
				// are 1, 2, 4, 8, 16, 32 and 64. For example, an INSTADDON value of 33 sets only
				// the first and sixth bits.
				maskAstatine = BitVector32.CreateMask ();
				maskBeryllium = BitVector32.CreateMask (maskAstatine);
				maskDisplay = BitVector32.CreateMask (maskBeryllium);
				maskNotaustaster = BitVector32.CreateMask (maskDisplay);
				maskSchluesselschalter = BitVector32.CreateMask (maskNotaustaster);
				maskTriggererweiterung = BitVector32.CreateMask (maskSchluesselschalter);
				maskMessmodul = BitVector32.CreateMask (maskTriggererweiterung);
			}
			catch (Exception) {
				// A window that failed to load cannot be used, so the main loop is told to stop
				// and the half-built window is destroyed.
				Application.Quit ();
				this.Destroy ();
			}

			try {
				// Elapsed fires on a pool thread, which is why OnTimerElapsed passes the real work
				// to the GTK thread.
				getValueTimer = new System.Timers.Timer ();
				getValueTimer.Elapsed += new System.Timers.ElapsedEventHandler (OnTimerElapsed);
				// 50 ms between the end of one read and the next tick. With AutoReset false, the
				// timer fires once per Start.
				getValueTimer.Interval = 50;
				getValueTimer.AutoReset = false;
			}
			catch (Exception) {
			}
		}

		/// <summary> Aendern der untere und oberer Grenze eines spin buttons.</summary>
		/// <param name="spin"> Pointer auf den SpinButton. </param>
		/// <param name="min"> Neue untere Grenze. </param>
		/// <param name="max"> Neue obere Grenze. </param>
		// Aendert die Range eines spin buttons und korrigiert ggf. den Wert, sodass er in den neuen bereich passt
		private void SpinButtonRangeChange (SpinButton spin, double min, double max)
		{
			// Sets a new range on a spin button and moves its value into that range. Callers
			// detach the widget's handler first, because a changed value raises ValueChanged.
			double temp;
			// A reversed pair is swapped, so callers may pass bounds in either order. For example,
			// (500, -20) becomes -20 to 500.
			if (min > max) {
				temp = min;
				min = max;
				max = temp;
			}
			// The old value is saved before SetRange and clamped by hand to the nearest bound. For
			// example, 80 with a new range of 0 to 50 ends at 50, and 80 with 100 to 200 ends at
			// 100.
			temp = spin.Value;
			spin.SetRange (min, max);
			if (temp > max) {
				temp = max;
			}
			else if (temp < min) {
				temp = min;
			}
			// Writing Value raises ValueChanged when it differs, which is why every caller
			// detaches the handler around this call.
			spin.Value = temp;
		}

		// Stellt den GUI ein wenn die Verbindung aufgebaut wurde
		private void ConnectGUIEinstellungen (bool verbunden, string meldung)
		{
			// Connect and the settings item are usable only while disconnected. Disconnect, FRAM,
			// user mode and diagnosis are usable only while connected.
			menuitem_Connect.Sensitive = !verbunden;
			menuitem_Connectionsettings.Sensitive = !verbunden;
			menuitem_Disconnect.Sensitive = verbunden;
			menuitem_Fram.Sensitive = verbunden;
			menuitem_UserMode.Sensitive = verbunden;
			menuitem_Diagnose.Sensitive = verbunden;

			statusbar1.Pop (id);
			// The status text is built from the saved name and speed. For example, speed 115200
			// gives "<name>, 115200: <meldung>".
			statusbar1.Push (id, VerbindungsName + ", " + VerbindungsSpeed +": " + meldung);
		}
		// Stellt den GUI entsprechend des Betriebsmodi ein
		private void BetriebsmodusGUIEinstellungen (int mode)
		{
			// temp ends up as the upper Sollstrom bound for the chosen mode. The *changed flags
			// record which handlers were detached, so finally reattaches exactly those, even when
			// a device read throws midway.
			double temp = 0;
			bool grenzstromCWchanged = false;
			bool grenzstromPulschanged = false;
			bool biasstromchanged = false;
			bool pulsdauerchanged = false;
			bool pulspausechanged = false;
			bool pulsfrequenzchanged = false;
			bool sollstromchanged = false;
			try {
				// Sensibilitaet vorangepasst
				if (mode == 1) {
					//UI-10
					combobox_VorgabeStrom.Sensitive = (Usermodus > 1) ? true : false;
				} else {
					//UI-11
					combobox_VorgabeStrom.Sensitive = (mode > 5) ? true : false;
				}
				//UI-22
				vbox_Doppelpuls.Sensitive = (mode == 5 || mode > 5) ? true : false;
				// Burstanzahl
				spinbutton_Burstanzahl.Sensitive = (mode == 3 || mode > 5) ? true : false;
				// Bias current and pulse duration are disabled only in mode 1.
				spinbutton_Biasstrom.Sensitive = (mode == 1) ? false : true;
				spinbutton_Pulsdauer.Sensitive = (mode == 1) ? false : true;
				// Pause and frequency share one setting. The radio choice enables exactly one of
				// them, and both are off when bias is off (mode 1).
				if (spinbutton_Biasstrom.Sensitive) {
					spinbutton_Pulspause.Sensitive = (radiobutton_Pulspause.Active) ? true : false;
					spinbutton_Pulsfrequenz.Sensitive = (radiobutton_Pulspause.Active) ? false : true;
				} else {
					spinbutton_Pulspause.Sensitive = false;
					spinbutton_Pulsfrequenz.Sensitive = false;
				}
				// In mode 1 the radio buttons are disabled as well, so the user cannot switch
				// between pause and frequency there.
				radiobutton_Pulspause.Sensitive = (mode == 1) ? false : true;
				radiobutton_Pulsfrequenz.Sensitive = (mode == 1) ? false : true;

				// Cases 1 to 5 take their limits from the device. Other modes listed in
				// Betriebsmodi use fixed wide ranges. A mode that is not listed returns early
				// without changing the Sollstrom range.
				switch (mode) {
				// cw
				case 1:
					// Sollstromrange setzen
					temp = mySchnittstelle.getValue (parameter.LIMITCW);
					// Mode 1 bound is the smaller of the device CW limit and the maximum read on
					// connect. For example, LIMITCW 40 and Strom_CW_max 30 give 0-30 A in both the
					// label and the range.
					label_Sollstrom.Text =	String.Format(Mono.Unix.Catalog.GetString ("Sollstrom [0-{0:#0.##}A]"), System.Math.Min (temp, Strom_CW_max));
					temp = System.Math.Min (temp, Strom_CW_max);
					break;
				// puls
				case 2:
				// gated
				case 3:
				// gated cw
				case 4:
				// gated puls
				case 5:
					// Modes 2 to 5 re-read the pulse, bias, duration, pause and frequency limits
					// from the device each time a mode is applied.
					Strom_Puls_max = mySchnittstelle.getValue (parameter.MAXCURRENTPULSE);
					// Sollstromrange setzen
					temp = mySchnittstelle.getValue (parameter.LIMITPULSE);
					label_Sollstrom.Text = Mono.Unix.Catalog.GetString ("Sollstrom [A]");
					// Biasstrom
					Strom_Bias_max = mySchnittstelle.getValue (parameter.MAXCURRENTBIAS);
					// The range change may clamp the current value. The handler is detached so
					// that the clamp is not sent to the device as if the user had edited it.
					lock (eventLock) {
						spinbutton_Biasstrom.ValueChanged -= new System.EventHandler (on_Biasstrom_value_changed);
						biasstromchanged = true;
						SpinButtonRangeChange (spinbutton_Biasstrom, 0, Strom_Bias_max);
					}
					label_Biasstrom.Text = Mono.Unix.Catalog.GetString ("Biasstrom [A]");

					// Pulsdauer
					Pulsdauer_min = mySchnittstelle.getValue (parameter.MINPULSEDURATION);
					// Duration bounds are stored in fields, then applied to the spin in the lock
					// below.
					Pulsdauer_max = mySchnittstelle.getValue (parameter.MAXPULSEDURATION);
					lock (eventLock) {
						spinbutton_Pulsdauer.ValueChanged -= new System.EventHandler (on_Pulsdauer_value_changed);
						pulsdauerchanged = true;
						SpinButtonRangeChange (spinbutton_Pulsdauer, Pulsdauer_min,
							Pulsdauer_max);
					}
					label_Pulsdauer.Text =
						Mono.Unix.Catalog.GetString ("Pulsdauer [µs]");
					// Pulspause
					Pulspause_min = mySchnittstelle.getValue (parameter.MINPAUSEDURATION);
					// Pause bounds, applied the same way.
					Pulspause_max = mySchnittstelle.getValue (parameter.MAXPAUSEDURATION);
					lock (eventLock) {
						spinbutton_Pulspause.ValueChanged -= new System.EventHandler (on_Pulspause_value_changed);
						pulspausechanged = true;
						SpinButtonRangeChange (spinbutton_Pulspause, Pulspause_min,
							Pulspause_max);
					}
					label_Pulspause.Text =
						Mono.Unix.Catalog.GetString ("Pulspause [µs]");
					// Freq/Pause
					Frequenz_min = mySchnittstelle.getValue (parameter.MINFREQUENCY);
					// Frequency bounds, applied the same way.
					Frequenz_max = mySchnittstelle.getValue (parameter.MAXFREQUENCY);
					lock (eventLock) {
						spinbutton_Pulsfrequenz.ValueChanged -= new System.EventHandler (on_Pulsfrequenz_value_changed);
						pulsfrequenzchanged = true;
						SpinButtonRangeChange (spinbutton_Pulsfrequenz, Frequenz_min,
							Frequenz_max);
					}
					label_Pulsfrequenz.Text = Mono.Unix.Catalog.GetString ("Frequenz [Hz]");
					// The Sollstrom bound is the smaller of the pulse limit and the pulse maximum.
					// For example, 120 and 100 give 0 to 100.
					temp = System.Math.Min (temp, Strom_Puls_max);
					break;
				default:
					// BinarySearch needs Betriebsmodi in ascending order, which holeModus ensures.
					// Listed modes above 5 show the double-pulse box and use fixed ranges.
					if (Array.BinarySearch (Betriebsmodi, mode) >= 0) {
						vbox_Doppelpuls.Visible = true;
						// Sollstromrange setzen
						label_Sollstrom.Text = Mono.Unix.Catalog.GetString ("Sollstrom [A]");
						// Fixed bounds for the extra modes. They are not read from the device.
						temp = 500;
						// Biasstrom
						Strom_Bias_max = 500;
						lock (eventLock) {
							spinbutton_Biasstrom.ValueChanged -= new System.EventHandler (on_Biasstrom_value_changed);
							biasstromchanged = true;
							SpinButtonRangeChange (spinbutton_Biasstrom, 0, Strom_Bias_max);
						}
						label_Biasstrom.Text = Mono.Unix.Catalog.GetString ("Biasstrom [A]");

						// Pulsdauer
						Pulsdauer_min = 0;
						// Duration, pause and frequency ranges for extra modes start at 0, below
						// the 50 set in KonfiguriereSpinButtons.
						Pulsdauer_max = 60000000;
						lock (eventLock) {
							spinbutton_Pulsdauer.ValueChanged -= new System.EventHandler (on_Pulsdauer_value_changed);
							pulsdauerchanged = true;
							SpinButtonRangeChange (spinbutton_Pulsdauer, Pulsdauer_min, Pulsdauer_max);
						}
						label_Pulsdauer.Text =
							Mono.Unix.Catalog.GetString ("Pulsdauer [µs]");
						// Pulspause
						Pulspause_min = 0;
						Pulspause_max = 60000000;
						lock (eventLock) {
							spinbutton_Pulspause.ValueChanged -= new System.EventHandler (on_Pulspause_value_changed);
							pulspausechanged = true;
							SpinButtonRangeChange (spinbutton_Pulspause, Pulspause_min, Pulspause_max);
						}
						label_Pulspause.Text = Mono.Unix.Catalog.GetString ("Pulspause [µs]");
						// Freq/Pause
						Frequenz_min = 0;
						Frequenz_max = 10000000;
						lock (eventLock) {
							spinbutton_Pulsfrequenz.ValueChanged -= new System.EventHandler (on_Pulsfrequenz_value_changed);
							pulsfrequenzchanged = true;
							SpinButtonRangeChange (spinbutton_Pulsfrequenz, Frequenz_min, Frequenz_max);
						}
						label_Pulsfrequenz.Text = Mono.Unix.Catalog.GetString ("Frequenz [Hz]");
					} else {
						// Unlisted mode: nothing was detached on this path, so finally has nothing
						// to reattach.
						return;
					}
					break;
				}
				// Shared last step for all listed modes: the Sollstrom range becomes 0 to temp.
				lock (eventLock) {
					spinbutton_Sollstrom.ValueChanged -= new System.EventHandler (on_Sollstrom_value_changed);
					sollstromchanged = true;
					SpinButtonRangeChange (spinbutton_Sollstrom, 0, temp);
				}
			}
			catch (Exception e) {
				// A failed device read skips the remaining steps and is shown as a message instead
				// of reaching the caller.
				this.Meldung (String.Format ("BetriebsmodusGuiEinstellungen: {0}\n", e.Message));	
			}
			finally {
				// Reattach only what was detached. Adding a handler that was never removed would
				// make it run twice per change.
				if (grenzstromCWchanged)
					spinbutton_GrenzstromCW.ValueChanged += new System.EventHandler (on_GrenzstromCW_value_changed);
				if (grenzstromPulschanged)
					spinbutton_GrenzstromPuls.ValueChanged += new System.EventHandler (on_GrenzstromPuls_value_changed);
				if (biasstromchanged)
					spinbutton_Biasstrom.ValueChanged += new System.EventHandler (on_Biasstrom_value_changed);
				if (pulsdauerchanged)
					spinbutton_Pulsdauer.ValueChanged += new System.EventHandler (on_Pulsdauer_value_changed);
				if (pulspausechanged)
					spinbutton_Pulspause.ValueChanged += new System.EventHandler (on_Pulspause_value_changed);
				if (pulsfrequenzchanged)
					spinbutton_Pulsfrequenz.ValueChanged += new System.EventHandler (on_Pulsfrequenz_value_changed);
				if (sollstromchanged)
					spinbutton_Sollstrom.ValueChanged += new System.EventHandler (on_Sollstrom_value_changed);
			}
		}
		#endregion

		#region Callbacks
		#region Menus

		// Verbidungsparameter aendern Callback
		private void on_connectionsettings_activate (object o, EventArgs args)
		{
			// Modal dialog. Name, speed and type are taken over only on OK, and Connect is enabled
			// at that point.
			connectionDialog verbindungsDialog = new connectionDialog (Mono.Unix.Catalog.GetString ("Verbindung"), mainwindow, DialogFlags.Modal);
			ResponseType ret = (ResponseType)verbindungsDialog.Run ();
			statusbar1.Pop (id);
			if (ret == ResponseType.Ok) {
				VerbindungsName = verbindungsDialog.connectionName;
				VerbindungsSpeed = verbindungsDialog.connectionSpeed;
				VerbindungsTyp = verbindungsDialog.connectionType;
				// The status line shows the new target as not connected.
				statusbar1.Push (id, VerbindungsName + ", " + VerbindungsSpeed +": " + Mono.Unix.Catalog.GetString ("Nicht verbunden."));
				menuitem_Disconnect.Sensitive = false;
				menuitem_Connect.Sensitive = true;
				menuitem_Connectionsettings.Sensitive = true;
			}
			// The dialog is destroyed on every path, after its values have been copied.
			verbindungsDialog.Destroy ();
		}

		// Aendere den Usermodus. Wechsel auf Fabrik durch Code Eingabe
		private void on_menuitem_UserMode_activate (System.Object obj, EventArgs args)
		{
			// Asks for a code, writes it to CODE and uses the value the device reads back as the
			// new user mode. An empty entry or any failure falls back to mode 1.
			Gtk.Dialog f = new Gtk.Dialog (Mono.Unix.Catalog.GetString ("Code eingeben"), mainwindow,
					DialogFlags.DestroyWithParent);
			f.Modal = true;
			f.AddButton (Mono.Unix.Catalog.GetString ("OK"), Gtk.ResponseType.Ok);
			f.AddButton (Mono.Unix.Catalog.GetString ("Abbruch"), Gtk.ResponseType.Close);
			Gtk.Entry password = new Gtk.Entry ();
			// Visibility false masks the typed characters.
			password.Visibility = false;
			f.VBox.Add (password);
			f.VBox.ShowAll ();

			Gtk.ResponseType g = (Gtk.ResponseType)f.Run ();
			if (g == Gtk.ResponseType.Ok) {
				if (password.Text.Length != 0) {
					try {
						Double code;
						// A fixed "." decimal separator makes the parse independent of the system
						// culture. For example, "12.5" always parses to 12.5.
						System.Globalization.NumberFormatInfo numberInfo = new System.Globalization.NumberFormatInfo ();
						numberInfo.NumberDecimalSeparator = ".";
						numberInfo.NumberGroupSeparator = ",";
						// Text that is not a number throws here and lands in the catch, which sets
						// mode 1.
						code = Convert.ToDouble (password.Text, numberInfo);
						mySchnittstelle.putValue (parameter.CODE, ref code);
						// The mode comes from the device's answer, not from the entered code.
						Usermodus = (uint)mySchnittstelle.getValue (parameter.CODE);
					}
					catch (Exception e) {
						Meldung (Mono.Unix.Catalog.GetString ("Code Wechsel: ") + e.Message);
						Usermodus = 1;
					}
				} else {
					Usermodus = 1;
				}
				// Applied only on OK. Closing the dialog another way leaves the mode and the GUI
				// unchanged.
				UsermodusGUIEinstellungen (Usermodus);
			}
			// The dialog is destroyed whatever the response was.
			f.Destroy ();
		}

		// FRAM Eintrag Callback
		private void on_fram_menuitem_activate (System.Object o, EventArgs args)
		{
			// FRAM is written with putValueNoAnswer and argument 0. A false result is reported,
			// not retried.
			if (mySchnittstelle != null) {
				try {
					if (mySchnittstelle.putValueNoAnswer (parameter.FRAM, 0) == false)
						Meldung (Mono.Unix.Catalog.GetString ("FRAM speichern fehlgeschlagen"));
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("FRAM speichern: ") + e.Message);
				}
			}
		}

		// Verbindung trennen Callback
		private void on_disconnect_menuitem_activate (System.Object o, EventArgs args)
		{
			// Also reached through menuitem_Disconnect.Activate from the error paths. The timer is
			// stopped first, then the GUI shows disconnected, then the connection is closed if one
			// was ever created.
			getValueTimer.Stop ();
			ConnectGUIEinstellungen (false, Mono.Unix.Catalog.GetString ("Nicht verbunden."));
			if (mySchnittstelle != null)
				mySchnittstelle.Close ();
		}

		// Verbindung aufbauen Callback
		private void on_connect_menuitem_activate (System.Object o, EventArgs args)
		{
			try {
				// Opening the interface and the first reads share one try block. Any failure
				// reports the message and runs the disconnect handler, so polling never starts.
				mySchnittstelle = new Schnittstelle (VerbindungsTyp, VerbindungsName, VerbindungsSpeed);
				// Geraetedaten
				entry_Seriennummer.Text = mySchnittstelle.getValue (parameter.SERIALNUMBER).ToString ();
				// The controller software version is kept in a field as well as shown.
				Softwareversion_Controller = mySchnittstelle.getValue (parameter.SOFTWAREVERSION);
				entry_Softwareversion.Text = Softwareversion_Controller.ToString ();
				entry_Flashversion.Text = mySchnittstelle.getValue (parameter.FLASHVERSION).ToString ();
				// Strom_CW_max is read only here. It later caps the CW Sollstrom bound.
				Strom_CW_max = mySchnittstelle.getValue (parameter.MAXCURRENTCW);

				// Zusatzmodule auflisten, Triggererweiterung und Messmodul nur wenn vorhanden zeigen
				Addons = new BitVector32 ((int)mySchnittstelle.getValue (parameter.INSTADDON));
				// namen and masken are parallel arrays: namen[i] is listed when bit masken[i] is
				// set.
				string[] namen = { "Astatine", "Beryllium", "Display", "Notaustaster", "Schluesselschalter", "Triggererweiterung", "Messmodul" };
				int[] masken = { maskAstatine, maskBeryllium, maskDisplay, maskNotaustaster, maskSchluesselschalter, maskTriggererweiterung, maskMessmodul };
				// The list is cleared first, so a reconnect does not append to the previous
				// device's add-ons.
				textview_Addons.Buffer.Clear ();
				for (int i = 0; i < namen.Length; i++) {
					if (Addons[masken[i]])
						textview_Addons.Buffer.InsertAtCursor (namen[i] + "\n");
				}
				// Optional frames follow the add-on bits. The same bits decide in
				// fuelleHoleWertArray whether their readers are polled.
				frame_Triggererweiterung.Visible = Addons[maskTriggererweiterung];
				table_Messmodul.Visible = Addons[maskMessmodul];

				// holeModus fills Betriebsmodi and the combo first; holeBetriebsmodus then looks
				// the current mode up in them. Swapping the two calls would search an old list.
				holeModus ();
				holeBetriebsmodus ();
			}
			catch (Exception e) {
				Meldung (Mono.Unix.Catalog.GetString ("Verbinden: ") + e.Message);
				menuitem_Disconnect.Activate ();
				return;
			}

			// The poll table is rebuilt only after the add-on and mode lookups it depends on, and
			// polling restarts at index 0.
			fuelleHoleWertArray ();
			IndexToGet = 0;
			getValueTimer.Start ();
			ConnectGUIEinstellungen (true, Mono.Unix.Catalog.GetString ("Verbunden."));
		}

		// Diagnose ein/aus schalten Callback
		private void on_menuitem_Diagnose_toggled (System.Object obj, EventArgs args)
		{
			// Turning diagnosis on fills the diagnostic entries with a waiting text until the poll
			// reaches them. Turning it off only hides the table.
			Gtk.CheckMenuItem item = obj as Gtk.CheckMenuItem;
			if (item.Active) {
				String wait = Mono.Unix.Catalog.GetString ("Wert wird ausgelesen...");
				entry_Verlustleistung.Text = wait;
				entry_Vicorspannung.Text = wait;
				entry_Vicortemperatur.Text = wait;
				entry_Drainspannung.Text = wait;
				entry_Messung12V.Text = wait;
				entry_MessungNeg12V.Text = wait;
				entry_Serviceaufrufe.Text = wait;

				table_Diagnose.Show ();
			} else {
				table_Diagnose.Hide ();
			}
		}

		// Close Input-Callback
		private void OnMainWindowDelete (object o, Gtk.DeleteEventArgs args)
		{
			// Closing the window disconnects first, so the device connection is closed before the
			// main loop stops.
			if (mySchnittstelle != null)
				menuitem_Disconnect.Activate ();
			Application.Quit ();
			// RetVal true marks the delete event as handled, so GTK does not destroy the window
			// itself; Application.Quit ends the program.
			args.RetVal = true;
		}

		// Quit Callback
		private void OnQuit (object o, EventArgs args)
		{
			// Same order as the delete handler: disconnect, then quit.
			if (mySchnittstelle != null)
				menuitem_Disconnect.Activate ();
			Gtk.Application.Quit ();
		}
		#endregion

		// Fehler loeschen Callback
		private void on_ClearError_clicked (object o, EventArgs args)
		{
			// Writes 0 to ERROR to clear the fault. It then waits for the device with a longer
			// read timeout, because clearing can take a while. Polling is paused for the whole
			// step.
			if (mySchnittstelle != null) {
				double value = 0;
				// The previous timeout is saved so that finally can restore it in every case.
				int old_timeout = mySchnittstelle.readTimeout;
				try {
					getValueTimer.Stop ();
					// A 10 s read timeout, used only for the clear and the reads that follow.
					mySchnittstelle.readTimeout = 10000;
					mySchnittstelle.putValue (parameter.ERROR, ref value);
					// Warten bis Gerät anwortet. recht lange. Z.B. Shutterproblem
					for (int i = 0; i < 10; i++) {
						try {
							System.Threading.Thread.Sleep (100);
							value = mySchnittstelle.getValue (parameter.ERROR);
							i = 10;
						}
						catch (Exception) {
						}
					}
					// Final read outside the loop. If it throws, the catch shows the message.
					value = mySchnittstelle.getValue (parameter.ERROR);
					String errortext = String.Empty;
					// ERROR below 0.5 counts as no error. Otherwise parameter.Fehler returns the
					// short text and, through out, the long description.
					if (value < 0.5) {
						textview_ErrorDescription.Buffer.Clear ();
						entry_ErrorText.Text = String.Empty;
					} else {
						entry_ErrorText.Text = parameter.Fehler ((uint)value, out errortext);
						textview_ErrorDescription.Buffer.Clear ();
						textview_ErrorDescription.Buffer.Text = errortext;
					}
				}
				catch (Exception e) {
					Meldung (e.Message);
				}
				finally {
					// Runs after an exception too, so the timeout and polling are restored.
					mySchnittstelle.readTimeout = old_timeout;
					getValueTimer.Start ();
				}
			}
		}

		// Laserschalter Callback
		private void OnLaserToggle (object o, EventArgs args)
		{
			Gtk.ToggleButton laserbutton = o as Gtk.ToggleButton;
			// HasFocus separates a click by the user from the change holeLaserAnAus makes.
			// holeLaserAnAus also detaches this handler while it sets the button.
			if (laserbutton.HasFocus) {
				double value;
				String LaserAnText = Mono.Unix.Catalog.GetString ("Laser An");
				String LaserAusText = Mono.Unix.Catalog.GetString ("Laser Aus");
				// The label names the next action: an active button (laser on) shows the off text,
				// and 1 is sent.
				if (laserbutton.Active) {
					laserbutton.Label = LaserAusText;
					value = 1;
				} else {
					laserbutton.Label = LaserAnText;
					value = 0;
				}
				if (mySchnittstelle != null) {
					// On refusal, the code treats value as the state the device reports and sets
					// label and button from it.
					if (!mySchnittstelle.putValue (parameter.LASERON, ref value)) {
						//Zurueck setzen
						if (value > 0.5) {
							laserbutton.Label = LaserAusText;
							laserbutton.Active = true;
						} else {
							laserbutton.Label = LaserAnText;
							laserbutton.Active = false;
						}
					}
				}
			}
		}

		// Callbacks StromDaten
		//Modus aendern
		private void OnBetriebsmodusChanged (object o, EventArgs args)
		{
			Gtk.ComboBox box = o as Gtk.ComboBox;
			// Active is -1 when nothing is selected, which the guard skips.
			if (box == null || box.Active < 0)
				return;
			// The combo index is mapped to the device mode number. For example, index 0 sends 2,
			// and index 4 sends the first mode above 5 that holeModus appended.
			double value = Betriebsmodi[box.Active];
			if (mySchnittstelle != null) {
				try {
					if (mySchnittstelle.putValue (parameter.MODE, ref value)) {
						// nur im Erfolgsfall einsetzen (ggf. muss er neu angezeigt werden.
						BetriebsmodusGUIEinstellungen ((int)value);
					}
					else {
						// On refusal, the reported mode is looked up in the sorted Betriebsmodi to
						// reselect its entry. A mode that is not listed is reported instead.
						int index = Array.BinarySearch (Betriebsmodi, (int)value);
						if (index >= 0)
							box.Active = index;
						else
							Meldung (String.Format (Mono.Unix.Catalog.GetString (
								"Betriebsmoduswechsel fehlgeschlagen. Ger\u00e4t meldet unbekannten Modus \"{0}\"."),
								value));
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Betriebsmodus wechseln: ") + e.Message);
				}
			}
		}

		//Sollstrom
		private void on_Sollstrom_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			bool biasstromchanged = false;
			// Only edits made while the spin has focus are sent, and poll updates also detach this
			// handler. On refusal, the spin takes the value the device reports.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.NOMCURRENT, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Sollstrom setzen auf ") + value
						+ ". " + e.Message);
				}
				finally {
					// biasstromchanged is set to false at the start of this method.
					if (biasstromchanged) {
						spinbutton_Biasstrom.ValueChanged += new System.EventHandler (on_Biasstrom_value_changed);
					}
				}
			}
		}
		// Vorpulsstrom
		private void on_spinbutton_Vorpulsstrom_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same send-or-revert pattern: the value is sent, and on refusal the spin takes the
			// reported value.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.VORPULSSTROM, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Vorpulsstrom setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		// Vorpulsdauer
		private void on_spinbutton_Vorpulsdauer_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same send-or-revert pattern for the pre-pulse duration.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.VORPULSDAUER, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Vorpulsdauer setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		//Grenzstrom Puls
		private void on_GrenzstromPuls_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same pattern for the pulse current limit. The Sollstrom range follows this limit
			// only when holeGrenzstromPuls reads it back.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.LIMITPULSE, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Grenzstrom Puls setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		// Pulsdauer
		private void on_Pulsdauer_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			bool pulsstartchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					// After the device accepts duration D, Pockels trigger 1 may start up to D
					// before the pulse. Its lower bound becomes -D and the upper bound stays. For
					// example, D 300 gives -300 to the old maximum.
					if (mySchnittstelle.putValue (parameter.PULSEDURATION, ref value)) {
					double temp_min, temp_max;
					spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
						pulsstartchanged = true;
						SpinButtonRangeChange (spinbutton_Pockeltimestart, -value,
							temp_max);
					}
					} else {
						// Refused: show the duration the device reports. The Pockels range is left
						// as it was.
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pulsdauer setzen auf ") + value
						+ ". " + e.Message);
				}
				finally {
					// Reattached only if it was detached, including after an exception.
					if (pulsstartchanged)
						spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
				}
			}
		}

		// Biasstrom
		private void on_Biasstrom_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same send-or-revert pattern for bias current.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.BIASCURRENT, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Biasstrom setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		// Pulsanzahl
		private void on_Burstanzahl_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same pattern for the burst count.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.BURSTANZAHL, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pulsanzahl setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		// Grenzstrom CW
		private void on_GrenzstromCW_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same pattern for the CW current limit.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.LIMITCW, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Grenzstrom CW setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		// Pulspause
		private void on_Pulspause_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			bool pockelstartchanged = false;
			bool pockelholdchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					// Once the device accepts pause P, both Pockels trigger 1 ranges are rebuilt
					// from it. The start range is rebuilt first, because the hold bound uses the
					// start value.
					if (mySchnittstelle.putValue (parameter.PULSEPAUSE, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
						// Start may run up to P minus the hold time, but no higher than P-1; it
						// also falls back to P-1 when the bound would drop below the current
						// minimum. For example, P 1000, hold 200 and minimum -50 give -50 to 800,
						// while hold 2000 gives -50 to 999.
						temp_max = value - spinbutton_Pockeltimehold.Value;
						if (temp_max < temp_min || temp_max > value - 1) {
							temp_max = value - 1;
						}
						lock (eventLock) {
							spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
							pockelstartchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimestart, temp_min, temp_max);
						}
						spinbutton_Pockeltimehold.GetRange (out temp_min, out temp_max);
						// Hold may run up to P minus the start time, capped at P plus the pulse
						// duration. For example, P 1000, start -50 and duration 100 give 1050;
						// start 1500 would give -500, which is below the minimum, so the bound
						// becomes 1100.
						temp_max = value - spinbutton_Pockeltimestart.Value;
						if (temp_max < temp_min || temp_max > value + spinbutton_Pulsdauer.Value) {
							temp_max = value + spinbutton_Pulsdauer.Value;
						}
						lock (eventLock) {
							spinbutton_Pockeltimehold.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
							pockelholdchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimehold, temp_min, temp_max);
						}
					} else {
						// Refused: show the pause the device reports and leave the Pockels ranges
						// unchanged.
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pulspause setzen auf ") + value
						+ ". " + e.Message);
				}
				finally {
					if (pockelstartchanged)
						spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
					if (pockelholdchanged)
						spinbutton_Pockeltimehold.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
				}
			}
		}

		// Pulsfreqzenz
		private void on_Pulsfrequenz_value_changed (object o, EventArgs args)
		{
			Gtk.SpinButton spin = o as Gtk.SpinButton;
			// Same send-or-revert pattern for pulse frequency.
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = 0;
				try {
					value = spin.Value;
					if (!mySchnittstelle.putValue (parameter.PULSEFREQUENCY, ref value)) {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pulsfrequenz setzen auf ") + value
						+ ". " + e.Message);
				}
			}
		}

		// um zwischen puls und frequenz zu wechseln.
		private void on_radiobutton_Pulspause_toggled (object o, System.EventArgs args)
		{
			RadioButton radio = o as Gtk.RadioButton;
			// Pause selected sends 0 to FREQORPP and frequency sends 1. The matching spin is
			// enabled before the device answers.
			double zero_one = 1;

			bool value = radio.Active;
			if (value) {
				zero_one = 0;
			}

			spinbutton_Pulspause.Sensitive = value;
			spinbutton_Pulsfrequenz.Sensitive = !value;

			if (mySchnittstelle != null) {
				try {
					// On refusal the radio buttons follow the value the device reports and the
					// spin buttons are set to match; this runs with the handler still attached,
					// so the change triggers this handler again.
					if (!mySchnittstelle.putValue (parameter.FREQORPP, ref zero_one)) {
						if (zero_one < 0.5)
							radio.Active = true;
						else
							radiobutton_Pulsfrequenz.Active = true;
						value = radio.Active;
						spinbutton_Pulspause.Sensitive = value;
						spinbutton_Pulsfrequenz.Sensitive = !value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Wechsel Puls/Pause<->Frequenz fehlgeschlagen: ") + e.Message);
				}
			}
		}
		
		private void on_combobox_VorgabeStrom_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.ComboBox box = obj as Gtk.ComboBox;
			if (box == null)
				return;
			// The combo index itself is the value sent: 0 or 1.
			double value = box.Active;
			if (mySchnittstelle != null) {
				try {
					// On refusal, a reported 0 or 1 reselects that entry, and any other answer is
					// only reported.
					if (!mySchnittstelle.putValue (parameter.CURRENTINTEXT, ref value)) {
						int val = (int)value;
						if (val == 1 || val == 0) {
							box.Active = val;
						} else
							Meldung (String.Format (Mono.Unix.Catalog.GetString (
								"Vorgabe Strom wechseln fehlgeschlagen. Ger\u00e4t meldet \"{0}\" statt 0 oder 1"),
								value));
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("VorgabeStrom wechseln: ") + e.Message);
				}
			}
		}

		// Trigger Modus
		private void on_combobox_TriggerModus_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.ComboBox box = obj as Gtk.ComboBox;
			if (box == null)
				return;
			// Index 0 or 1 is sent directly, as with the current-source combo.
			double value = box.Active;
			if (mySchnittstelle != null) {
				try {
					// On refusal, the reported trigger mode is reselected if it is 0 or 1.
					if (!mySchnittstelle.putValue (parameter.TRIGGERMODE, ref value)) {
						int val = (int) value;
						if (val == 1 || val == 0) {
							box.Active = val;
						} else
							Meldung (String.Format (Mono.Unix.Catalog.GetString (
								"Trigger Modus wechseln fehlgeschlagen. Ger\u00e4t meldet \"{0}\" statt 0 oder 1."),
								value));
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Trigger Modus wechseln: ") + e.Message);
				}
			}
		}

		// Triggerflanke, pos / negative Flanke
		private void on_combobox_Triggerflanke_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.ComboBox box = obj as Gtk.ComboBox;
			if (box == null)
				return;
			// The edge choice is sent as the combo index.
			double value = box.Active;
			if (mySchnittstelle != null) {
				try {
					// Same refusal handling: 0 or 1 reselects, and anything else is reported.
					if (!mySchnittstelle.putValue (parameter.TRIGGERSLOPE, ref value)) {
						int val = (int)value;
						if (val == 1 || val == 0)
							box.Active = val;
						else
							Meldung (String.Format (Mono.Unix.Catalog.GetString (
								"Einstellung ext. Triggerflanke wechseln fehlgeschlagen. Ger\u00e4t meldet \"{0}\" statt 0 oder 1"),
								value));
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Triggerflanke wechseln: ") + e.Message);
				}
			}
		}

		private void on_combobox_Delayflanke_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.ComboBox box = obj as Gtk.ComboBox;
			if (box == null)
				return;
			// Index 0 or 1 selects the reference of the Pockels trigger delay.
			double value = box.Active;
			if (mySchnittstelle != null) {
				try {
					// On refusal, 0 or 1 reselects the entry, and other values are reported.
					if (!mySchnittstelle.putValue (parameter.DELAYFLANKE, ref value)) {
						int val = (int)value;
						if (val == 1 || val == 0)
							box.Active = val;
						else
							Meldung (String.Format (Mono.Unix.Catalog.GetString (
								"Wechseln der Einstellung \"Pockels-Zelle Trigger beziehen auf\" fehlgeschlagen. Ger\u00e4t meldet \"{0}\" statt 0 oder 1."),
								value));
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Wechseln von \"Pockels-Zelle Trigger beziehen auf\":") + " " + e.Message);
				}
			}
		}


		//Triggerpulsverzoegerung
		private void on_spinbutton_TriggerPulsverzoegerung_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			if (spin.HasFocus && mySchnittstelle != null) {
				// The spin shows the delay in steps of 25, and the device takes the count of
				// steps. The shown value is divided by 25, so 250 sends 10. A refused value is
				// multiplied back, so 4 shows 100.
				double value = spin.Value / 25;
				try {
					if (!mySchnittstelle.putValue (parameter.PULSEDELAY, ref value)) {
						spin.Value = value * 25;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Trigger Pulsverz\u00f6gerung setzen auf ") + (value * 25) + "µs. " + e.Message);
				}
			}
		}
		// Softstart Startstrom
		private void on_spinbutton_Softstart_Startstrom_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			if (spin.HasFocus && mySchnittstelle != null) {
				// Same send-or-revert pattern for the soft-start start current.
				double value = spin.Value;
				try {
					if (!mySchnittstelle.putValue (parameter.SOFTSTART_STARTSTROM, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Softstart Startstrom setzen auf ") + value
						+ "µs. " + e.Message);
				}
			}
		}

		// Softstart Increment
		private void on_spinbutton_Softstart_Inkrement_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			if (spin.HasFocus && mySchnittstelle != null) {
				// Same pattern for the soft-start increment.
				double value = spin.Value;
				try {
					if (!mySchnittstelle.putValue (parameter.SOFTSTART_INKREMENT, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Softstart Inkrement setzen auf ") + value
						+ "µs. " + e.Message);
				}
			}
		}

		private void on_spinbutton_Pockeltimestart_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			bool pockelholdchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = spin.Value;
				try {
					// After start S is accepted, the upper hold bound of trigger 1 becomes pause
					// minus S. It is capped at pause plus pulse duration, the same rule as in
					// on_Pulspause_value_changed. For example, pause 1000 and S 100 give 900.
					if (mySchnittstelle.putValue (parameter.POCKELTIMESTART, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimehold.GetRange (out temp_min, out temp_max);
						temp_max = spinbutton_Pulspause.Value - value;
						if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value) {
							temp_max = spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value;
						}
						lock (eventLock) {
							spinbutton_Pockeltimehold.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
							pockelholdchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimehold, temp_min, temp_max);
						}
					} else {
						// Refused: the spin takes the reported start, and the hold range stays as
						// it was.
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger Startzeit setzen auf ") + value + ": " + e.Message);
				}
				finally {
					if (pockelholdchanged)
						spinbutton_Pockeltimehold.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
				}
			}
		}

		private void on_spinbutton_Pockeltimehold_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			bool pockelstartchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = spin.Value;
				try {
					// After hold H is accepted, the upper start bound of trigger 1 becomes pause
					// minus H, at most pause minus 1. For example, pause 1000 and H 300 give 700.
					if (mySchnittstelle.putValue (parameter.POCKELTIMEHOLD, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
						temp_max = spinbutton_Pulspause.Value - value;
						if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value - 1) {
							temp_max = spinbutton_Pulspause.Value - 1;
						}
						lock (eventLock) {
							spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
							pockelstartchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimestart, temp_min, temp_max);
						}
					} else {
						// Refused: the spin takes the reported hold, and the start range stays as
						// it was.
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger Haltezeit setzen auf ") + value + ": " + e.Message);
				}
				finally {
					if (pockelstartchanged)
						spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
				}
			}
		}

		/* Invertierung des Triggers aktiv/inaktiv */
		private void on_checkbutton_Pockelinvert_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton checkbutton = obj as Gtk.CheckButton;
			if (checkbutton.HasFocus && mySchnittstelle != null) {
				try {
					// Checked sends 1. A refused write sets the box from the reported value, above
					// 0.5 meaning checked.
					double value = (checkbutton.Active) ? 1 : 0;
					if (!mySchnittstelle.putValue (parameter.POCKELINVERT, ref value)) {
						checkbutton.Active = (value>0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger invertieren (an/aus): ") + e.Message);
				}
			}
		}

		private void on_checkbutton_Softstart_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					// Inverted mapping: a checked box sends 0 and an unchecked one sends 1. A
					// reported value below 0.5 means checked, and holeSoftstart uses the same
					// mapping.
					double value = (check.Active) ? 0 : 1;
					if (!mySchnittstelle.putValue (parameter.SOFTSTART, ref value)) {
						check.Active = (value<0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Softstart an/aus: ") + e.Message);
				}
			}
		}

		private void on_spinbutton_WartezeitSoftwarewatchdog_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			if (spin.HasFocus && mySchnittstelle != null) {
				// Same send-or-revert pattern for the watchdog wait time. The spin allows 1 to
				// 65535.
				double value = spin.Value;
				try {
					if (!mySchnittstelle.putValue (parameter.TIMEWATCHDOG, ref value))
						spin.Value = value;
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Wartezeit Softwarewatchdog setzen auf ") + value
						+ ": " + e.Message);
				}
			}
		}

		private void on_checkbutton_ShutterEnable_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					// Checked sends 1, and a refusal restores the reported state.
					double value = (check.Active) ? 1 : 0;
					if (!mySchnittstelle.putValue (parameter.SHUTTERENA, ref value)) {
						check.Active =
								(value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Shutter aktiv/inaktiv: ") + e.Message);
				}
			}
		}

		private void on_checkbutton_LaserExtern_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			bool gatingchanged = false;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					double value = (check.Active) ? 1 : 0;
					// Turning external laser control on first switches off each gating channel
					// that is on: gating 1 always, gating 2 and 3 only when the trigger extension
					// is installed. Each gating box is then set from temp, with its handler
					// detached so nothing is written twice.
					if (check.Active) { // Automatically set the gating null
						if (checkbutton_Gating.Active) {
							double temp = 0;
							try {
								// After the put, the gating box takes the state held in temp.
								mySchnittstelle.putValue (parameter.GATING, ref temp);
								lock (eventLock) {
									checkbutton_Gating.Toggled -= new System.EventHandler (on_checkbutton_Gating_toggled);
									gatingchanged = true;
									checkbutton_Gating.Active = (temp > 0.5) ? true : false;
								}
							}
							catch (Exception e) {
								Meldung (Mono.Unix.Catalog.GetString ("Gating wechseln: ") + e.Message);
							}
							finally {
								if (gatingchanged)
									checkbutton_Gating.Toggled += new System.EventHandler (on_checkbutton_Gating_toggled);
							}
						}
						//Triggerextension
						if (Addons[maskTriggererweiterung]) {
							if (checkbutton_Gating2.Active) {
								double temp = 0;
								// The flag is reset for each channel, so each finally reattaches
								// only its own handler.
								gatingchanged = false;
								try {
									mySchnittstelle.putValue (parameter.GATING2, ref temp);
									lock (eventLock) {
										checkbutton_Gating2.Toggled -= new System.EventHandler (on_checkbutton_Gating2_toggled);
										gatingchanged = true;
										checkbutton_Gating2.Active = (temp > 0.5) ? true : false;
									}
								}
								catch (Exception e) {
									Meldung (Mono.Unix.Catalog.GetString ("Gating wechseln: ") + e.Message);
								}
								finally {
									if (gatingchanged)
										checkbutton_Gating2.Toggled += new System.EventHandler (on_checkbutton_Gating2_toggled);
								}
							}
							if (checkbutton_Gating3.Active) {
								double temp = 0;
								gatingchanged = false;
								try {
									mySchnittstelle.putValue (parameter.GATING3, ref temp);
									lock (eventLock) {
										checkbutton_Gating3.Toggled -= new System.EventHandler (on_checkbutton_Gating3_toggled);
										gatingchanged = true;
										checkbutton_Gating3.Active = (temp > 0.5) ? true : false;
									}
								}
								catch (Exception e) {
									Meldung (Mono.Unix.Catalog.GetString ("Gating wechseln: ") + e.Message);
								}
								finally {
									if (gatingchanged)
										checkbutton_Gating3.Toggled += new System.EventHandler (on_checkbutton_Gating3_toggled);
								}
							}
						}
					}
					// LASEREXTON is written after the gating writes. On refusal the box takes the
					// reported state.
					if (!mySchnittstelle.putValue (parameter.LASEREXTON, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Laser extern an/aus: ") + e.Message);
				}
			}
		}

		private void on_checkbutton_Gating_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			bool externchanged = false;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					double value = (check.Active) ? 1 : 0;
					// Mirror of the external-control rule: turning gating on first switches
					// external control off on the device and in its box.
					if (check.Active) { // Automatically set the gating null
						if (checkbutton_LaserExtern.Active) {
							double temp = 0;
							try {
								mySchnittstelle.putValue (parameter.LASEREXTON, ref temp);
								lock (eventLock) {
									checkbutton_LaserExtern.Toggled -= new System.EventHandler (on_checkbutton_LaserExtern_toggled);
									externchanged = true;
									checkbutton_LaserExtern.Active = (temp > 0.5) ? true : false;
								}
							}
							catch (Exception e) {
								Meldung (Mono.Unix.Catalog.GetString ("Laser extern an/aus: ") + e.Message);
							}
							finally {
								if (externchanged)
									checkbutton_LaserExtern.Toggled += new System.EventHandler (on_checkbutton_LaserExtern_toggled);
							}
						}
					}
					// The GATING write comes after external control has been handled. On refusal
					// the box takes the reported state.
					if (!mySchnittstelle.putValue (parameter.GATING, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Gating an/aus: ") + e.Message);
				}
			}
		}

		private void on_checkbutton_Maske_Softwarewatchdog_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					// Mask bit for the watchdog error: checked sends 1, and a refusal restores the
					// reported state.
					double value = (check.Active) ? 1 : 0;
					if (!mySchnittstelle.putValue (parameter.ERRORWATCHDOG, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Maske Softwarewatchdog ändern: ") + e.Message);
				}
			}
		}

		private void on_checkbutton_Maske_Shutter_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					// Mask bit for the shutter error, handled the same way.
					double value = (check.Active) ? 1 : 0;
					if (!mySchnittstelle.putValue (parameter.ERRORSHUTTER, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Maske Shutter ändern: ") + e.Message);
				}
			}
		}

		private void on_checkbutton_Gating2_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			bool externchanged = false;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					double value = (check.Active) ? 1 : 0;
					// Gating channel 2 follows the same exclusion with external control as channel
					// 1.
					if (check.Active) { // Automatically set the gating null
						if (checkbutton_LaserExtern.Active) {
							double temp = 0;
							try {
								mySchnittstelle.putValue (parameter.LASEREXTON, ref temp);
								lock (eventLock) {
									checkbutton_LaserExtern.Toggled -= new System.EventHandler (on_checkbutton_LaserExtern_toggled);
									externchanged = true;
									checkbutton_LaserExtern.Active = (temp > 0.5) ? true : false;
								}
							}
							catch (Exception e) {
								Meldung (Mono.Unix.Catalog.GetString ("Laser extern an/aus: ") + e.Message);
							}
							finally {
								if (externchanged)
									checkbutton_LaserExtern.Toggled += new System.EventHandler (on_checkbutton_LaserExtern_toggled);
							}
						}
					}
					// On refusal, channel 2 takes the reported state.
					if (!mySchnittstelle.putValue (parameter.GATING2, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Gating wechseln: ") + e.Message);
				}
			}
		}

		private void on_spinbutton_Pockeltimestart2_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			bool pockelholdchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = spin.Value;
				try {
					// Same range rule as trigger 1, applied to the hold of trigger 2. It uses the
					// shared pause and duration spins.
					if (mySchnittstelle.putValue (parameter.POCKELTIMESTART2, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimehold2.GetRange (out temp_min, out temp_max);
						temp_max = spinbutton_Pulspause.Value - value;
						if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value) {
							temp_max = spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value;
						}
						lock (eventLock) {
							spinbutton_Pockeltimehold2.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold2_value_changed);
							pockelholdchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimehold2, temp_min, temp_max);
						}
					} else {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger 2 Startzeit setzen auf ") + value + ": " + e.Message);
				}
				finally {
					if (pockelholdchanged)
						spinbutton_Pockeltimehold2.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold2_value_changed);
				}
			}
		}

		private void on_spinbutton_Pockeltimehold2_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			bool pockelstartchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = spin.Value;
				try {
					// Same rule as trigger 1: the start bound of trigger 2 becomes pause minus
					// hold, at most pause minus 1.
					if (mySchnittstelle.putValue (parameter.POCKELTIMEHOLD2, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimestart2.GetRange (out temp_min, out temp_max);
						temp_max = spinbutton_Pulspause.Value - value;
						if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value - 1) {
							temp_max = spinbutton_Pulspause.Value - 1;
						}
						lock (eventLock) {
							spinbutton_Pockeltimestart2.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart2_value_changed);
							pockelstartchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimestart2, temp_min, temp_max);
						}
					} else {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger 2 Haltezeit setzen auf ") + value + ": " + e.Message);
				}
				finally {
					if (pockelstartchanged)
						spinbutton_Pockeltimestart2.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart2_value_changed);
				}
			}
		}

		/* Invertierung des Triggers aktiv/inaktiv */
		private void on_checkbutton_Pockelinvert2_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					// Checked sends 1 for trigger 2 inversion, and a refusal restores the reported
					// state.
					double value = (check.Active) ? 1 : 0;
					if (!mySchnittstelle.putValue (parameter.POCKELINVERT2, ref value)) {
						check.Active =
								(value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger 2 invertieren (an/aus): ") + e.Message);
				}
			}
		}

		private void on_checkbutton_Gating3_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			bool externchanged = false;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					double value = (check.Active) ? 1 : 0;
					// Gating channel 3 follows the same exclusion with external control.
					if (check.Active) { // Automatically set the gating null
						if (checkbutton_LaserExtern.Active) {
							double temp = 0;
							try {
								mySchnittstelle.putValue (parameter.LASEREXTON, ref temp);
								lock (eventLock) {
									checkbutton_LaserExtern.Toggled -= new System.EventHandler (on_checkbutton_LaserExtern_toggled);
									externchanged = true;
									checkbutton_LaserExtern.Active = (temp > 0.5) ? true : false;
								}
							}
							catch (Exception e) {
								Meldung (Mono.Unix.Catalog.GetString ("Laser extern an/aus: ") + e.Message);
							}
							finally {
								if (externchanged)
									checkbutton_LaserExtern.Toggled += new System.EventHandler (on_checkbutton_LaserExtern_toggled);
							}
						}
					}
					if (!mySchnittstelle.putValue (parameter.GATING3, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Gating wechseln: ") + e.Message);
				}
			}
		}

		private void on_spinbutton_Pockeltimestart3_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			bool pockelholdchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = spin.Value;
				try {
					// Trigger 3 start: its hold bound becomes pause minus start, capped at pause
					// plus duration.
					if (mySchnittstelle.putValue (parameter.POCKELTIMESTART3, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimehold3.GetRange (out temp_min, out temp_max);
						temp_max = spinbutton_Pulspause.Value - value;
						if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value) {
							temp_max = spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value;
						}
						lock (eventLock) {
							spinbutton_Pockeltimehold3.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold3_value_changed);
							pockelholdchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimehold3, temp_min, temp_max);
						}
					} else {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger 3 Startzeit setzen auf ") + value + ": " + e.Message);
				}
				finally {
					if (pockelholdchanged)
						spinbutton_Pockeltimehold3.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold3_value_changed);
				}
			}
		}

		private void on_spinbutton_Pockeltimehold3_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			bool pockelstartchanged = false;
			if (spin.HasFocus && mySchnittstelle != null) {
				double value = spin.Value;
				try {
					// Trigger 3 hold: its start bound becomes pause minus hold, at most pause
					// minus 1.
					if (mySchnittstelle.putValue (parameter.POCKELTIMEHOLD3, ref value)) {
						double temp_min, temp_max;
						spinbutton_Pockeltimestart3.GetRange (out temp_min, out temp_max);
						temp_max = spinbutton_Pulspause.Value - value;
						if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value - 1) {
							temp_max = spinbutton_Pulspause.Value - 1;
						}
						lock (eventLock) {
							spinbutton_Pockeltimestart3.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart3_value_changed);
							pockelstartchanged = true;
							SpinButtonRangeChange (spinbutton_Pockeltimestart3, temp_min, temp_max);
						}
					} else {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger 3 Haltezeit setzen auf ") + value + ": " + e.Message);
				}
				finally {
					if (pockelstartchanged)
						spinbutton_Pockeltimestart3.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart3_value_changed);
				}
			}
		}

		/* Invertierung des Triggers aktiv/inaktiv */
		private void on_checkbutton_Pockelinvert3_toggled (System.Object obj, System.EventArgs args)
		{
			Gtk.CheckButton check = obj as Gtk.CheckButton;
			if (check.HasFocus && mySchnittstelle != null) {
				try {
					// Checked sends 1 for trigger 3 inversion, and a refusal restores the reported
					// state.
					double value = (check.Active) ? 1 : 0;
					if (!mySchnittstelle.putValue (parameter.POCKELINVERT3, ref value)) {
						check.Active = (value > 0.5) ? true : false;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("Pockels-Zelle Trigger 3 invertieren (an/aus): ") + e.Message);
				}
			}
		}

		private void on_spinbutton_CANIDSend_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			// CAN send ID. The spin allows 1 to 2048 in whole steps, and a refusal shows the
			// reported ID.
			if (mySchnittstelle != null && spin.HasFocus) {
				double value = spin.Value;
				try {
					if (!mySchnittstelle.putValue (parameter.CANIDSEND, ref value)) {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("CAN Sende ID setzen auf ")
						+ value
						+ ": " + e.Message);
				}
			}
		}

		private void on_spinbutton_CANIDReceive_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			if (mySchnittstelle != null && spin.HasFocus) {
				// CAN receive ID, handled the same way.
				double value = spin.Value;
				try {
					if (!mySchnittstelle.putValue (parameter.CANIDRECEIVE, ref value)) {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("CAN Empfangs ID setzen auf ")
						+ value
						+ ": " + e.Message);
				}
			}
		}

		private void on_spinbutton_CANIDBroadcast_value_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.SpinButton spin = obj as Gtk.SpinButton;
			if (mySchnittstelle != null && spin.HasFocus) {
				// CAN broadcast ID, handled the same way.
				double value = spin.Value;
				try {
					if (!mySchnittstelle.putValue (parameter.CANIDBROADCAST, ref value)) {
						spin.Value = value;
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("CAN Broadcast ID setzen auf ")
						+ value
						+ ": " + e.Message);
				}
			}
		}

		private void on_combobox_CANGeschwindigkeit_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.ComboBox box = obj as Gtk.ComboBox;
			if (box == null)
				return;
			// The combo index selects an entry of Schnittstelle.CANSpeedValues. On refusal, the
			// reported speed is looked up in the same table to reselect it.
			double value = Schnittstelle.CANSpeedValues[box.Active];
			if (mySchnittstelle != null) {
				try {
					if (!mySchnittstelle.putValue (parameter.CANSPEED, ref value)) {
						int index = Array.IndexOf (Schnittstelle.CANSpeedValues, value);
						if (index >= 0)
							box.Active = index;
						else
							Meldung (String.Format (Mono.Unix.Catalog.GetString (
								"Ger\u00e4t meldet unbekannte CAN-Geschwindigkeit: {0}"), value));
					}
				}
				catch (Exception e) {
					Meldung (Mono.Unix.Catalog.GetString ("CAN Geschwindigkeit wechseln: ") + e.Message);
				}
			}
		}

		private void on_combobox_SerielleGeschwindigkeit_changed (System.Object obj, System.EventArgs args)
		{
			Gtk.ComboBox box = obj as Gtk.ComboBox;
			if (box == null)
				return;
			// The combo index selects an entry of Schnittstelle.SerielleGeschwindigkeiten.
			double value = Schnittstelle.SerielleGeschwindigkeiten[box.Active];
			int index = -1;
			if (mySchnittstelle != null) {
				try {
					// Over RS232 the new speed applies to this link too. Polling pauses and the
					// GUI shows disconnected, the speed is sent at the old rate, and on success
					// the port is reopened at the new one. Other connection types only send the
					// value.
					if (VerbindungsTyp == Schnittstelle.SchnittstellenTyp.RS232) {
						getValueTimer.Stop ();
						ConnectGUIEinstellungen (false, Mono.Unix.Catalog.GetString ("Nicht verbunden."));
						if (mySchnittstelle.putValue (parameter.SERIALSPEED, ref value)) {
							// Close must follow the put, because the device is told the new speed
							// over the old link.
							mySchnittstelle.Close ();
							mySchnittstelle = new Schnittstelle (Schnittstelle.SchnittstellenTyp.RS232,
								VerbindungsName, (int)value);
							// The saved speed is updated, so the status line and any later
							// reconnect use the new rate.
							VerbindungsSpeed = (int)value;
						} else {
							index = Array.IndexOf (Schnittstelle.SerielleGeschwindigkeiten, (int)value);
							if (index >= 0)
								box.Active = index;
							else
								Meldung (String.Format (Mono.Unix.Catalog.GetString (
									"Ger\u00e4t meldet unbekannte serielle Geschwindigkeit: {0}"),
									value));
						}
						// Polling and the connected state come back after both the accepted and
						// the refused case.
						getValueTimer.Start ();
						ConnectGUIEinstellungen (true, Mono.Unix.Catalog.GetString ("Verbunden."));
					} else {
						if (!mySchnittstelle.putValue (parameter.SERIALSPEED, ref value)) {
							index = Array.IndexOf (Schnittstelle.SerielleGeschwindigkeiten, (int)value);
							if (index >= 0)
								box.Active = index;
							else
								Meldung (String.Format (Mono.Unix.Catalog.GetString (
									"Ger\u00e4t meldet unbekannte serielle Geschwindigkeit: {0}"),
									value));
						}
					}
				}
				catch (Exception e) {
					// After a failure over RS232, the connection is closed and shown as
					// disconnected. The timer stopped before the put is not restarted here.
					if (VerbindungsTyp == Schnittstelle.SchnittstellenTyp.RS232) {
						ConnectGUIEinstellungen (false, Mono.Unix.Catalog.GetString ("Nicht verbunden."));
						if (mySchnittstelle != null)
							mySchnittstelle.Close ();
					}
					Meldung (Mono.Unix.Catalog.GetString ("Serielle Geschwindigkeit wechseln: ") + e.Message);
				}
			}
		}
		#endregion Callbacks

		#region Getter
		// Fuellt die GeraeteZugriffstabelle
		private void fuelleHoleWertArray ()
		{
			// cnt is the next free slot, and it ends as the number of entries.
			uint cnt = 0; // Index holeWert[]

			try {
				// 61 is the largest possible table: 48 entries always added, plus 2 for the
				// measuring module, 8 for the trigger extension, 1 for the burst count and 2 for
				// the pre-pulse. Array.Resize trims it to cnt at the end, so the wrap in
				// OnTimerElapsed uses the real count.
				int size = 61;
				holeWertArray = new holeWert[(size)];
				// ---------- Diagnosewerte (nur bei aktiver Diagnose abgefragt)
				holeWertArray[cnt++] = new holeWert (holeVerlustleistung);
				holeWertArray[cnt++] = new holeWert (holeVicorspannung);
				holeWertArray[cnt++] = new holeWert (holeVicortemperatur);
				holeWertArray[cnt++] = new holeWert (holeDrainspannung);
				holeWertArray[cnt++] = new holeWert (holeMessung12V);
				holeWertArray[cnt++] = new holeWert (holeMessungNeg12V);
				holeWertArray[cnt++] = new holeWert (holeServiceaufrufe);

				//Messmodul Abfragen
				if (Addons[maskMessmodul]) {
					// Measuring-module inputs are polled only when that add-on bit is set.
					holeWertArray[cnt++] = new holeWert (holeAnalog1);
					holeWertArray[cnt++] = new holeWert (holeAnalog2);
				}
				//Standardabfragen
				holeWertArray[cnt++] = new holeWert (holeLaserAnAus);
				holeWertArray[cnt++] = new holeWert (holeLaseranzeitMinuten);
				holeWertArray[cnt++] = new holeWert (holeBetriebszeitMinuten);
				holeWertArray[cnt++] = new holeWert (holeSollstrom);
				holeWertArray[cnt++] = new holeWert (holeGrenzstromPuls);
				// Pulsdauer is read before Pulspause, and both before the Pockels readers, whose
				// range updates read these spin values.
				holeWertArray[cnt++] = new holeWert (holePulsdauer);
				holeWertArray[cnt++] = new holeWert (holeBiasstrom);
				holeWertArray[cnt++] = new holeWert (holeGrenzstromCW);
				holeWertArray[cnt++] = new holeWert (holePulspause);
				holeWertArray[cnt++] = new holeWert (holePulsfrequenz);
				holeWertArray[cnt++] = new holeWert (holeFreqOrPP);
				holeWertArray[cnt++] = new holeWert (holeBetriebszeitStunden);
				holeWertArray[cnt++] = new holeWert (holeLaseranzeitStunden);
				// The mode is polled as well, so a mode changed on the device rebuilds the
				// mode-dependent GUI.
				holeWertArray[cnt++] = new holeWert (holeBetriebsmodus);
				holeWertArray[cnt++] = new holeWert (holeIststrom);
				holeWertArray[cnt++] = new holeWert (holeLastspannung);
				holeWertArray[cnt++] = new holeWert (holeError);
				holeWertArray[cnt++] = new holeWert (holeVorgabeStrom);
				holeWertArray[cnt++] = new holeWert (holeTriggerModus);
				holeWertArray[cnt++] = new holeWert (holeTriggerflanke);
				holeWertArray[cnt++] = new holeWert (holeTriggerPulsverzoegerung);
				holeWertArray[cnt++] = new holeWert (holeWartezeitSoftwarewatchdog);
				holeWertArray[cnt++] = new holeWert (holeShutterEnable);
				holeWertArray[cnt++] = new holeWert (holeLaserExtern);
				holeWertArray[cnt++] = new holeWert (holeGating);
				holeWertArray[cnt++] = new holeWert (holeMaske_Softwarewatchdog);
				holeWertArray[cnt++] = new holeWert (holeMaske_Shutter);
				holeWertArray[cnt++] = new holeWert (holeCANIDSend);
				holeWertArray[cnt++] = new holeWert (holeCANIDReceive);
				holeWertArray[cnt++] = new holeWert (holeCANIDBroadcast);
				holeWertArray[cnt++] = new holeWert (holeCANSpeed);
				holeWertArray[cnt++] = new holeWert (holeSerialSpeed);

				// Polling the user mode keeps the unlocked or locked GUI in step with the device.
				holeWertArray[cnt++] = new holeWert (holeUsermodus);

				//PP1
				holeWertArray[cnt++] = new holeWert (holePockelstartzeit);
				holeWertArray[cnt++] = new holeWert (holePockelhaltezeit);
				holeWertArray[cnt++] = new holeWert (holePockelinvert);
				holeWertArray[cnt++] = new holeWert (holeDelayflanke);

				holeWertArray[cnt++] = new holeWert (holeSoftstart);
				holeWertArray[cnt++] = new holeWert (hole_Softstart_Startstrom);
				holeWertArray[cnt++] = new holeWert (hole_Softstart_Inkrement);
				holeWertArray[cnt++] = new holeWert (holeReglerTemperatur);

				//Triggererweiterung
				// (nach Pulspause und Pulsdauer, aus denen die Pockels-Bereiche berechnet werden)
				if (Addons[maskTriggererweiterung]) {
					//gating
					holeWertArray[cnt++] = new holeWert (holeGating2);
					//pockelstart
					holeWertArray[cnt++] = new holeWert (holePockelstartzeit2);
					//pockelhold
					holeWertArray[cnt++] = new holeWert (holePockelhaltezeit2);
					//pockelinvert
					holeWertArray[cnt++] = new holeWert (holePockelinvert2);
					//Gating
					holeWertArray[cnt++] = new holeWert (holeGating3);
					//pockelstart
					holeWertArray[cnt++] = new holeWert (holePockelstartzeit3);
					//pockelhold
					holeWertArray[cnt++] = new holeWert (holePockelhaltezeit3);
					//pockelinvert
					holeWertArray[cnt++] = new holeWert (holePockelinvert3);
				}

				//Burstanzahl nur im Burstmodus
				if (Array.BinarySearch (Betriebsmodi, 3) >= 0) {
					// Burst and pre-pulse readers depend on modes 3 and 5 being in Betriebsmodi.
					// holeModus always puts 2 to 5 there, so on the connect path both are added.
					holeWertArray[cnt++] = new holeWert (holeBurstanzahl);
				}
				// Vorpuls/Vorpulsdauer nur im Vorpulsmodus
				if (Array.BinarySearch (Betriebsmodi, 5) >= 0) {
					holeWertArray[cnt++] = new holeWert (holeVorpulsstrom);
					holeWertArray[cnt++] = new holeWert (holeVorpulsdauer);
				}
				// passende Groesse des Arrays
				Array.Resize (ref holeWertArray, (int)cnt);
			}
			catch (Exception) {
			}
		}

		#region Getmethoden

		/// <summary> Wird aufgerufen sobald der Eintrag im holeWert Array ausgefuehrt wird. Fehler im get (z.B. Leseproblem)
		/// aber auch im update werden abgefangen und dargestellt.</summary>
		private void holeIndex (int index)
		{
			// An ApplicationException from a reader counts as one bad read: it is reported, and
			// polling goes on. Any other exception counts as a lost device: polling stops and the
			// disconnect handler runs.
			try {
				// The timer is restarted after the read, so the next tick comes 50 ms after this
				// read has finished.
				holeWertArray[index] ();
				// Neustart um 50 ms verzoegert
				getValueTimer.Start ();
			}
			catch (ApplicationException e) {
				Meldung (String.Format (Mono.Unix.Catalog.GetString (
					"Lesefehler (Index {0}: {1})"), index, e.Message));
				getValueTimer.Start ();
			}
			catch (Exception) {
				getValueTimer.Stop ();
				Meldung (Mono.Unix.Catalog.GetString ("Ger\u00e4t antwortet nicht. Verbindung geschlossen."));
				menuitem_Disconnect.Activate ();
			}
		}

		/// <summary> Wird nach 50ms + Lesezeit aufgerufen und fragt den naechsten Wert aus dem holeWert Array ab. </summary>
		private void OnTimerElapsed (object sender, System.Timers.ElapsedEventArgs args)
		{
			// Runs on a timer thread. It checks the connection there, but does all widget and
			// device work in Gtk.Application.Invoke on the GTK thread.
			System.Timers.Timer timer = sender as System.Timers.Timer;
			try {
				if (mySchnittstelle != null && mySchnittstelle.IsOpen) {
					Gtk.Application.Invoke (delegate {
						try {
							// Werden Diagnosemeldungen angezeigt?
							if (!menuitem_Diagnose.Active) {
								// Wenn nicht, springe wenn gerade etwas aus dem Diagnosegelaber gewaehlt wird.
								// markant bei Verlustleistung, temperatur...etc
								if (IndexToGet <= 6u) {
									// With diagnosis off, indices 0 to 6 are skipped. For example,
									// after a wrap to 0 the next read is index 7.
									IndexToGet = 7u;
								}
							}
							holeIndex ((int)IndexToGet);
						}
						catch (ApplicationException) {
						}
						catch (Exception) {
							timer.Stop ();
							Meldung (Mono.Unix.Catalog.GetString ("Ger\u00e4t antwortet nicht. Verbindung geschlossen."));
							menuitem_Disconnect.Activate ();
						}
						finally {
							// The index advances even after an error, so one failing entry does
							// not block the others. It wraps to 0 at the end; with 51 entries,
							// index 50 is followed by 0.
							IndexToGet++;
							if (IndexToGet >= holeWertArray.Length) {
								IndexToGet = 0;
							}
						}
					});
				} else {
					// The timer fired without an open connection, so it is stopped and the
					// disconnect path runs on the GTK thread.
					timer.Stop ();
					Gtk.Application.Invoke (delegate {
						Meldung (Mono.Unix.Catalog.GetString ("Timer l\u00E4uft obwohl keine Verbindung zum Ger\u00E4t besteht. Stoppe Timer."));
						menuitem_Disconnect.Activate ();
					});
				}
			}
			catch (Exception) {
			}
		} //OnTimerEvent

		/// <summary> aendern es setten der GUI Einstellung im Benutzermodus </summary>
		private void UsermodusGUIEinstellungen (uint modus)
		{
			// Notebook page 1 and both current-limit spins are enabled only for user modes 2 and
			// 3, and the current-source combo then follows the current mode (1 or above 5). Every
			// other mode value locks them.
			Gtk.Widget laserseite = notebook1.GetNthPage (1);
			if (modus == 2 || modus == 3) {
				laserseite.Sensitive = true;
				spinbutton_GrenzstromPuls.Sensitive = true;
				spinbutton_GrenzstromCW.Sensitive = true;
				combobox_VorgabeStrom.Sensitive = (Betriebsmodi[combobox_Betriebsmodus.Active] == 1
					|| Betriebsmodi[combobox_Betriebsmodus.Active] > 5) ? true : false;
			} else {
				laserseite.Sensitive = false;
				spinbutton_GrenzstromPuls.Sensitive = false;
				spinbutton_GrenzstromCW.Sensitive = false;
			}
		}

		// Unterstuetzte Betriebsmodi holen: Bit n-1 gesetzt heisst Modus n (ein Treiber ohne das Register kennt keine weiteren)
		private void holeModus ()
		{
			// Any other exception type from this read reaches the connect handler.
			try {
				Modes = (uint)mySchnittstelle.getValue (parameter.SUPPORTEDMODES);
			}
			catch (ApplicationException) {
				// A failed read counts as no extra modes, which leaves only 2 to 5.
				Modes = 0;
			}
			// Modi ueber 5 vom letzten Verbinden entfernen
			while (combobox_Betriebsmodus.Model.IterNChildren () > 4)
				combobox_Betriebsmodus.RemoveText (4);
			// The base modes are always 2 to 5 in that order, matching the four fixed combo
			// entries left after the CW entry was removed.
			Betriebsmodi = new int[] { 2, 3, 4, 5 };
			// Modes 6 to 32 are appended in ascending order, which keeps Betriebsmodi sorted for
			// BinarySearch. For example, Modes 0x60 sets bits 5 and 6, so modes 6 and 7 become
			// combo entries 4 and 5.
			for (int modus = 6; modus <= 32; modus++) {
				// Mode n is bit n-1. For mode 32 the shift is 31, the top bit of the uint.
				if ((Modes & (1u << (modus - 1))) != 0) {
					Array.Resize (ref Betriebsmodi, Betriebsmodi.Length + 1);
					Betriebsmodi[Betriebsmodi.Length - 1] = modus;
					combobox_Betriebsmodus.AppendText (String.Format (Mono.Unix.Catalog.GetString ("Modus {0}"), modus));
				}
			}
			// Burstanzahl nur beim neuen Lasertreiber (Modus 3)
			vbox_Burstanzahl.Visible = (Modes & 4u) != 0;
		}

		private void holeBetriebsmodus ()
		{
			// Reads the device mode and reselects its combo entry with the change handler
			// detached, so nothing is written back. The mode GUI is rebuilt only when the entry
			// actually changes. An unlisted mode is reported, and the combo is left as is.
			bool change = false;

			try {
				// Read errors are not caught here; they reach the caller through finally.
				int betr = (int)mySchnittstelle.getValue (parameter.MODE);
				// welcher combobox index gehoert dazu?
				int index = Array.BinarySearch (Betriebsmodi, betr);
				if (index < 0) {
					Meldung (String.Format (Mono.Unix.Catalog.GetString ("Unbekannter Betriebsmodus gemeldet: {0}"), betr));
					return;
				}
				if (index != combobox_Betriebsmodus.Active) {
					lock (eventLock) {
						combobox_Betriebsmodus.Changed -= new System.EventHandler (OnBetriebsmodusChanged);
						change = true;
						combobox_Betriebsmodus.Active = index;
					}
					BetriebsmodusGUIEinstellungen (betr);
				}
			}
			finally {
				if (change)
					combobox_Betriebsmodus.Changed += new System.EventHandler (OnBetriebsmodusChanged);
			}
		}

		private void holeSollstrom ()
		{
			// Typical reader: the widget is written only when the device value differs, with its
			// handler detached so the update is not sent back. Exceptions from getValue reach
			// holeIndex.
			bool change = false;
			try {
				double value = mySchnittstelle.getValue (parameter.NOMCURRENT);
				if (spinbutton_Sollstrom.Value != value) {
					lock (eventLock) {
						spinbutton_Sollstrom.ValueChanged -= new System.EventHandler (on_Sollstrom_value_changed);
						change = true;
						spinbutton_Sollstrom.Value = value;
					}
				}
			}
			finally {
				if (change)
					spinbutton_Sollstrom.ValueChanged += new System.EventHandler (on_Sollstrom_value_changed);
			}
		}

		// Vorpulsstrom
		private void holeVorpulsstrom ()
		{
			// Reader for the pre-pulse current, same pattern as holeSollstrom.
			bool change = false;
			try {
				double value = mySchnittstelle.getValue (parameter.VORPULSSTROM);
				if (spinbutton_Vorpulsstrom.Value != value) {
					lock (eventLock) {
						spinbutton_Vorpulsstrom.ValueChanged -= new System.EventHandler (on_spinbutton_Vorpulsstrom_value_changed);
						change = true;
						spinbutton_Vorpulsstrom.Value = value;
					}
				}
			}
			finally {
				if (change)
					spinbutton_Vorpulsstrom.ValueChanged += new System.EventHandler (on_spinbutton_Vorpulsstrom_value_changed);
			}
		}

		// Vorpulsdauer
		private void holeVorpulsdauer ()
		{
			// Reader for the pre-pulse duration, same pattern.
			bool change = false;
			try {
				double value = mySchnittstelle.getValue (parameter.VORPULSDAUER);
				if (spinbutton_Vorpulsdauer.Value != value) {
					lock (eventLock) {
						spinbutton_Vorpulsdauer.ValueChanged -= new System.EventHandler (on_spinbutton_Vorpulsdauer_value_changed);
						change = true;
						spinbutton_Vorpulsdauer.Value = value;
					}
				}
			}
			finally {
				if (change)
					spinbutton_Vorpulsdauer.ValueChanged += new System.EventHandler (on_spinbutton_Vorpulsdauer_value_changed);
			}
		}

		private void holeGrenzstromPuls ()
		{
			double value;
			bool changed = false;
			bool grenzstromchanged = false;
			try {
				value = mySchnittstelle.getValue (parameter.LIMITPULSE);
				if (value != spinbutton_GrenzstromPuls.Value) {
					lock (eventLock) {
						spinbutton_GrenzstromPuls.ValueChanged -= new System.EventHandler (on_GrenzstromPuls_value_changed);
						changed = true;
						spinbutton_GrenzstromPuls.Value = value;
					}
					// In modes 2 and 3, the pulse limit also caps the Sollstrom range. For
					// example, a limit of 80 gives 0 to 80.
					switch (Betriebsmodi[combobox_Betriebsmodus.Active]) {
					case 2:
					case 3:
						lock (eventLock) {
							spinbutton_Sollstrom.ValueChanged -= new System.EventHandler (on_Sollstrom_value_changed);
							grenzstromchanged = true;
							SpinButtonRangeChange (spinbutton_Sollstrom, 0, value);
						}
						break;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_GrenzstromPuls.ValueChanged += new System.EventHandler (on_GrenzstromPuls_value_changed);
				if (grenzstromchanged)
					spinbutton_Sollstrom.ValueChanged += new System.EventHandler (on_Sollstrom_value_changed);
			}
		}

		private void holePulsdauer ()
		{
			double value;
			bool bewerten = false;
			bool pockelstartchanged = false;
			try {
				value = mySchnittstelle.getValue (parameter.PULSEDURATION);
				// Counterpart of on_Pulsdauer_value_changed: a new device duration D moves the
				// Pockels trigger 1 start minimum to -D.
				if (value != spinbutton_Pulsdauer.Value) {
					lock (eventLock) {
						spinbutton_Pulsdauer.ValueChanged -= new System.EventHandler (on_Pulsdauer_value_changed);
						bewerten = true;
						spinbutton_Pulsdauer.Value = value;
					}
					// pockelstart änderung
					double temp_min, temp_max;
					// Only the lower bound changes; the current upper bound is kept.
					spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
						pockelstartchanged = true;
						SpinButtonRangeChange (spinbutton_Pockeltimestart, -value, temp_max);
					}
				}
			}
			finally {
				if (pockelstartchanged)
					spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
				if (bewerten)
					spinbutton_Pulsdauer.ValueChanged += new System.EventHandler (on_Pulsdauer_value_changed);
			}
		}

		private void holeBiasstrom ()
		{
			double value;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.BIASCURRENT);
				// Bias current is written to the spin only when it differs.
				if (value != spinbutton_Biasstrom.Value) {
					lock (eventLock) {
						spinbutton_Biasstrom.ValueChanged -= new System.EventHandler (on_Biasstrom_value_changed);
						changed = true;
						spinbutton_Biasstrom.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Biasstrom.ValueChanged += new System.EventHandler (on_Biasstrom_value_changed);
			}
		}

		// Anzahl der Bursts im Burstmodus holen
		private void holeBurstanzahl ()
		{
			double value;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.BURSTANZAHL);
				// Burst count is written to the spin only when it differs.
				if (value != spinbutton_Burstanzahl.Value) {
					lock (eventLock) {
						spinbutton_Burstanzahl.ValueChanged -= new System.EventHandler (on_Burstanzahl_value_changed);
						changed = true;
						spinbutton_Burstanzahl.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Burstanzahl.ValueChanged += new System.EventHandler (on_Burstanzahl_value_changed);
			}
		}

		private void holeGrenzstromCW ()
		{
			double value;
			bool grenzstromchanged = false;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.LIMITCW);
				if (value != spinbutton_GrenzstromCW.Value) {
					lock (eventLock) {
						spinbutton_GrenzstromCW.ValueChanged -= new System.EventHandler (on_GrenzstromCW_value_changed);
						changed = true;
						spinbutton_GrenzstromCW.Value = value;
					}
					// Only mode 1 ties Sollstrom to the CW limit. The label shows the smaller of
					// that limit and Strom_CW_max, for example 0-30 A for a limit of 40 and a
					// maximum of 30.
					switch (Betriebsmodi[combobox_Betriebsmodus.Active]) {
					case 1:
						lock (eventLock) {
							spinbutton_Sollstrom.ValueChanged -= new System.EventHandler (on_Sollstrom_value_changed);
							grenzstromchanged = true;
							SpinButtonRangeChange (spinbutton_Sollstrom, 0, value);
						}
						label_Sollstrom.Text = String.Format (
							Mono.Unix.Catalog.GetString ("Sollstrom [0-{0:#0.##}A]"), System.Math.Min (value, Strom_CW_max));
						break;
					}
				}
			}
			finally {
				if (grenzstromchanged)
					spinbutton_Sollstrom.ValueChanged += new System.EventHandler (on_Sollstrom_value_changed);
				if (changed)
					spinbutton_GrenzstromCW.ValueChanged += new System.EventHandler (on_GrenzstromCW_value_changed);
			}
		}

		private void holePulspause ()
		{
			double value;
			bool pulspausechanged = false;
			bool pockelstartchanged = false;
			bool pockelholdchanged = false;
			try {
				value = mySchnittstelle.getValue (parameter.PULSEPAUSE);
				// Same rebuild of both Pockels trigger 1 ranges as in on_Pulspause_value_changed,
				// driven here by the device value.
				if (value != spinbutton_Pulspause.Value) {
					lock (eventLock) {
						spinbutton_Pulspause.ValueChanged -= new System.EventHandler (on_Pulspause_value_changed);
						pulspausechanged = true;
						spinbutton_Pulspause.Value = value;
					}
					// pockelstart änderung
					double temp_min, temp_max;
					spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
					// Start bound: pause minus hold, at most pause minus 1, as in the handler.
					temp_max = value - spinbutton_Pockeltimehold.Value;
					if (temp_max < temp_min || temp_max > value - 1) {
						temp_max = value - 1;
					}
					lock (eventLock) {
						spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
						pockelstartchanged = true;
						SpinButtonRangeChange (spinbutton_Pockeltimestart, temp_min, temp_max);
					}
					spinbutton_Pockeltimehold.GetRange (out temp_min, out temp_max);
					// Hold bound: pause minus the start just clamped, capped at pause plus
					// duration.
					temp_max = value - spinbutton_Pockeltimestart.Value;
					if (temp_max < temp_min || temp_max > value + spinbutton_Pulsdauer.Value) {
						temp_max = value + spinbutton_Pulsdauer.Value;
					}
					lock (eventLock) {
						spinbutton_Pockeltimehold.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
						pockelholdchanged = true;
						SpinButtonRangeChange (spinbutton_Pockeltimehold, temp_min, temp_max);
					}
				}
			}
			finally {
				if (pulspausechanged)
					spinbutton_Pulspause.ValueChanged += new System.EventHandler (on_Pulspause_value_changed);
				if (pockelstartchanged)
					spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
				if (pockelholdchanged)
					spinbutton_Pockeltimehold.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
			}
		}

		private void holePulsfrequenz ()
		{
			double value;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.PULSEFREQUENCY);
				// Frequency is written to the spin only when it differs.
				if (value != spinbutton_Pulsfrequenz.Value) {
					lock (eventLock) {
						spinbutton_Pulsfrequenz.ValueChanged -= new System.EventHandler (on_Pulsfrequenz_value_changed);
						changed = true;
						spinbutton_Pulsfrequenz.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Pulsfrequenz.ValueChanged += new System.EventHandler (on_Pulsfrequenz_value_changed);
			}
		}

		private void holeFreqOrPP ()
		{
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.FREQORPP);
				bool activ = radiobutton_Pulspause.Active;
				// Acts only when the device choice (below 0.5 means pause) disagrees with the
				// radio. activ is the old radio state, so the enabled spin is set from the
				// opposite of it.
				if ((value < 0.5) != activ) {
					lock (eventLock) {
						radiobutton_Pulspause.Toggled -= new System.EventHandler (on_radiobutton_Pulspause_toggled);
						changed = true;
						if (value < 0.5)
							radiobutton_Pulspause.Active = true;
						else
							radiobutton_Pulsfrequenz.Active = true;
					}
					spinbutton_Pulspause.Sensitive = !activ;
					spinbutton_Pulsfrequenz.Sensitive = activ;
				}
			}
			finally {
				if (changed)
					radiobutton_Pulspause.Toggled += new System.EventHandler (on_radiobutton_Pulspause_toggled);
			}
		}

		private void holeLaserAnAus ()
		{
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.LASERON);
				// Acts only when the device state and the button disagree, and the label is set to
				// the next action.
				if ((value > 0.5) != LaserAnAus.Active) {
					lock (eventLock) {
						LaserAnAus.Toggled -= new System.EventHandler (OnLaserToggle);
						changed = true;
						if (value > 0.5) {
							LaserAnAus.Label =
								Mono.Unix.Catalog.GetString ("Laser Aus");
							LaserAnAus.Active = true;
						} else {
							LaserAnAus.Label =
								Mono.Unix.Catalog.GetString ("Laser An");
							LaserAnAus.Active = false;
						}
					}
				}
			}
			finally {
				if (changed)
					LaserAnAus.Toggled += new System.EventHandler (OnLaserToggle);
			}
		}

		// Fehlermeldungen holen
		private void holeError ()
		{
			double value = mySchnittstelle.getValue (parameter.ERROR);
			String error_description = String.Empty;
			// The views are cleared only when text is shown, so a steady no-error state needs no
			// buffer writes. An active error rewrites the text and description on every poll.
			if (value < 0.5) {
				if (entry_ErrorText.Text != String.Empty) {
					textview_ErrorDescription.Buffer.Clear ();
					entry_ErrorText.Text = String.Empty;
				}
			} else {
				entry_ErrorText.Text = parameter.Fehler ((uint)value, out error_description);
				textview_ErrorDescription.Buffer.Clear ();
				textview_ErrorDescription.Buffer.Text = error_description;
			}
		}

		// Usermodus holen und einstellen
		private void holeUsermodus ()
		{
			uint user = (uint)mySchnittstelle.getValue (parameter.CODE);
			// The GUI is reapplied only when the device reports a different user mode.
			if (user != Usermodus) {
				Usermodus = user;
				UsermodusGUIEinstellungen (Usermodus);
			}
		}

		// Betriebszeit Minuten
		private void holeBetriebszeitMinuten ()
		{
			// Minutes are shown together with the last hours value. For example, hours 12 and
			// minutes 5 show "12h 5min".
			BetriebszeitMinuten = (uint)mySchnittstelle.getValue (parameter.MINUTEONTIME);
			entry_Betriebszeit.Text = LaufZeit (BetriebszeitStunden, BetriebszeitMinuten);
		}

		// Betriebszeit Stunden
		private void holeBetriebszeitStunden ()
		{
			// Hours are shown together with the last minutes value.
			BetriebszeitStunden = (uint)mySchnittstelle.getValue (parameter.HOURONTIME);
			entry_Betriebszeit.Text = LaufZeit (BetriebszeitStunden, BetriebszeitMinuten);
		}

		// Laserlaufzeit in Minuten abfragen
		private void holeLaseranzeitMinuten ()
		{
			// Laser-on minutes are combined with the cached hours.
			LaserAnMinuten = (uint)mySchnittstelle.getValue (parameter.MINUTELASERON);
			entry_Laseranzeit.Text = LaufZeit (LaserAnStunden, LaserAnMinuten);
		}

		// Laserlaufzeit in Stunden abfragen
		private void holeLaseranzeitStunden ()
		{
			// Laser-on hours are combined with the cached minutes.
			LaserAnStunden = (uint)mySchnittstelle.getValue (parameter.HOURLASERON);
			entry_Laseranzeit.Text = LaufZeit (LaserAnStunden, LaserAnMinuten);
		}

		private void holeIststrom ()
		{
			// Power is the current times the voltage currently shown. For example, 2.5 A and 12 V
			// give 30. Before the first voltage read, the empty entry counts as 0.
			double value = mySchnittstelle.getValue (parameter.ACTCURRENT);
			entry_Iststrom.Text = value.ToString ("#0.0##");
			string lastspannung_text = entry_Lastspannung.Text.Trim ();
			double lastspannung;
			if (lastspannung_text == string.Empty) {
				lastspannung = 0;
			} else {
				lastspannung = Convert.ToDouble (lastspannung_text);
			}
			entry_ElektrischeLeistung.Text = string.Format ("{0:#0.0#}", (value * lastspannung));
		}

		private void holeLastspannung ()
		{
			// Counterpart of holeIststrom: power is recomputed from this voltage and the current
			// currently shown.
			double value = mySchnittstelle.getValue (parameter.ACTVOLTAGE);
			entry_Lastspannung.Text = value.ToString ("#0.0##");
			string iststrom_text = entry_Iststrom.Text.Trim ();
			double istwert;
			if (iststrom_text == string.Empty) {
				istwert = 0;
			} else {
				istwert = Convert.ToDouble (iststrom_text);
			}
			entry_ElektrischeLeistung.Text = string.Format ("{0:#0.0#}", (istwert * value));
		}

		private void holeReglerTemperatur ()
		{
			// Controller temperature with one decimal.
			entry_ReglerTemperatur.Text = mySchnittstelle.getValue (parameter.ACTRULERTEMP).ToString ("#0.0");
		}

		private void holeAnalog1 ()
		{
			// Analog input 1 is read from IOINTERN4.
			entry_Analog1.Text = mySchnittstelle.getValue (parameter.IOINTERN4).ToString ("#0.0#");
		}

		private void holeAnalog2 ()
		{
			// Analog input 2 is read from IOINTERN3.
			entry_Analog2.Text = mySchnittstelle.getValue (parameter.IOINTERN3).ToString ("#0.0#");
		}

		/* Diagnosewerte */
		private void holeVerlustleistung ()
		{
			// Diagnostic readers query the device only while the table is visible. With diagnosis
			// off, OnTimerElapsed skips them anyway.
			if (table_Diagnose.Visible) {
				entry_Verlustleistung.Text = mySchnittstelle.getValue (parameter.ACTLOSS).ToString ("#0.0#");
			}
		}

		private void holeVicorspannung ()
		{
			if (table_Diagnose.Visible) {
				entry_Vicorspannung.Text = mySchnittstelle.getValue (parameter.ACTDCDC).ToString ("#0.0##");
			}
		}

		private void holeVicortemperatur ()
		{
			if (table_Diagnose.Visible) {
				entry_Vicortemperatur.Text = mySchnittstelle.getValue (parameter.ACTDCDCTEMP).ToString ("#0.0");
			}
		}

		private void holeDrainspannung ()
		{
			if (table_Diagnose.Visible) {
				entry_Drainspannung.Text = mySchnittstelle.getValue (parameter.ACTDRAIN).ToString ("#0.0##");
			}
		}

		private void holeMessung12V ()
		{
			if (table_Diagnose.Visible) {
				entry_Messung12V.Text = mySchnittstelle.getValue (parameter.ACT12V).ToString ("#0.0#");
			}
		}

		private void holeMessungNeg12V ()
		{
			if (table_Diagnose.Visible) {
				entry_MessungNeg12V.Text = mySchnittstelle.getValue (parameter.ACTMINUS12V).ToString ("#0.0#");
			}
		}

		private void holeServiceaufrufe ()
		{
			if (table_Diagnose.Visible) {
				entry_Serviceaufrufe.Text = mySchnittstelle.getValue (parameter.SERVICECOUNT).ToString ("#0");
			}
		}

		// Sollwertvorgabe
		private void holeVorgabeStrom ()
		{
			int zero_one;
			bool changed = false;
			try {
				zero_one = (int)mySchnittstelle.getValue (parameter.CURRENTINTEXT);
				// Only 0 and 1 are valid combo indices. Other values are reported, and the combo
				// is left alone.
				if (zero_one != combobox_VorgabeStrom.Active) {
					if (zero_one == 0 || zero_one == 1) {
						lock (eventLock) {
							combobox_VorgabeStrom.Changed -= new System.EventHandler (on_combobox_VorgabeStrom_changed);
							changed = true;
							combobox_VorgabeStrom.Active = zero_one;
						}
					} else
						Meldung (String.Format (Mono.Unix.Catalog.GetString (
							"Ger\u00e4t meldet unbekannte Einstellung f\u00fcr Vorgabe Strom: {0}"), zero_one));
				}
			}
			finally {
				if (changed)
					combobox_VorgabeStrom.Changed += new System.EventHandler (on_combobox_VorgabeStrom_changed);
			}
		}

		//Trigger Modus holen
		private void holeTriggerModus () {
			int zero_one;
			bool changed = false;
			try {
				zero_one = (int)mySchnittstelle.getValue (parameter.TRIGGERMODE);
				// Same check as holeVorgabeStrom: 0 or 1 is reselected, and anything else is
				// reported.
				if (zero_one != combobox_TriggerModus.Active) {
					if (zero_one == 0 || zero_one == 1) {
						lock (eventLock) {
							combobox_TriggerModus.Changed -= new System.EventHandler(on_combobox_TriggerModus_changed);
							changed = true;
							combobox_TriggerModus.Active = zero_one;
						}
					} else
						Meldung (String.Format (Mono.Unix.Catalog.GetString (
							"Ger\u00e4t meldet unbekannte Einstellung f\u00fcr Trigger Modus: {0}"), zero_one));
				}
			}
			finally {
				if (changed)
					combobox_TriggerModus.Changed += new System.EventHandler (on_combobox_TriggerModus_changed);
			}
		}

		//Triggerflanke holen
		private void holeTriggerflanke()
		{
			int zero_one;
			bool changed = false;
			try {
				zero_one = (int)mySchnittstelle.getValue (parameter.TRIGGERSLOPE);
				// Same 0-or-1 check for the trigger edge.
				if (zero_one != combobox_Triggerflanke.Active) {
					if (zero_one == 0 || zero_one == 1) {
						lock (eventLock) {
							combobox_Triggerflanke.Changed -= new System.EventHandler(on_combobox_Triggerflanke_changed);
							changed = true;
							combobox_Triggerflanke.Active = zero_one;
						}
					} else
						Meldung (String.Format (Mono.Unix.Catalog.GetString (
							"Ger\u00e4t meldet unbekannte Einstellung f\u00fcr ext. Triggerflanke: {0}"), zero_one));
				}
			}
			finally {
				if (changed)
					combobox_Triggerflanke.Changed += new System.EventHandler (on_combobox_Triggerflanke_changed);
			}
		}

		private void holeDelayflanke()
		{
			int zero_one;
			bool changed = false;
			try {
				zero_one = (int)mySchnittstelle.getValue (parameter.DELAYFLANKE);
				// Same 0-or-1 check; the message also includes the parameter.
				if (zero_one != combobox_Delayflanke.Active) {
					if (zero_one == 0 || zero_one == 1) {
						lock (eventLock) {
							combobox_Delayflanke.Changed -= new System.EventHandler(on_combobox_Delayflanke_changed);
							changed = true;
							combobox_Delayflanke.Active = zero_one;
						}
					} else
						Meldung (String.Format (Mono.Unix.Catalog.GetString (
							"Ger\u00e4t meldet unbekannte Einstellung f\u00fcr relativen Triggerzeitpunkt ({0}): {1}"), parameter.DELAYFLANKE, zero_one));
				}
			}
			finally {
				if (changed)
					combobox_Delayflanke.Changed += new System.EventHandler (on_combobox_Delayflanke_changed);
			}
		}

		//Triggerpulsverzoegerung
		private void holeTriggerPulsverzoegerung()
		{
			double value;
			bool changed = false;
			try {
				// The device count times 25 gives the shown value, so 4 shows 100.
				value = mySchnittstelle.getValue (parameter.PULSEDELAY) * 25;
				if (value != spinbutton_TriggerPulsverzoegerung.Value) {
					lock (eventLock) {
						spinbutton_TriggerPulsverzoegerung.ValueChanged -= new System.EventHandler(on_spinbutton_TriggerPulsverzoegerung_value_changed);
						changed = true;
						spinbutton_TriggerPulsverzoegerung.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_TriggerPulsverzoegerung.ValueChanged += new System.EventHandler (on_spinbutton_TriggerPulsverzoegerung_value_changed);
			}
		}

		/* Sofstart */
		private void hole_Softstart_Startstrom () {
			double value;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.SOFTSTART_STARTSTROM);
				// Soft-start start current is written only when it differs.
				if (value != spinbutton_Softstart_Startstrom.Value) {
					lock (eventLock) {
						spinbutton_Softstart_Startstrom.ValueChanged -= new System.EventHandler (on_spinbutton_Softstart_Startstrom_value_changed);
						changed = true;
						spinbutton_Softstart_Startstrom.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Softstart_Startstrom.ValueChanged += new System.EventHandler (on_spinbutton_Softstart_Startstrom_value_changed);
			}
		}

		private void hole_Softstart_Inkrement() {
			double value;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.SOFTSTART_INKREMENT);
				// Soft-start increment is written only when it differs.
				if (value != spinbutton_Softstart_Inkrement.Value) {
					lock (eventLock) {
						spinbutton_Softstart_Inkrement.ValueChanged -= new System.EventHandler (on_spinbutton_Softstart_Inkrement_value_changed);
						changed = true;
						spinbutton_Softstart_Inkrement.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Softstart_Inkrement.ValueChanged += new System.EventHandler (on_spinbutton_Softstart_Inkrement_value_changed);
			}
		}

		//watchdogzeit
		private void holeWartezeitSoftwarewatchdog () {
			double value;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.TIMEWATCHDOG);
				// Watchdog wait time is written only when it differs.
				if (value != spinbutton_WartezeitSoftwarewatchdog.Value) {
					lock (eventLock) {
						spinbutton_WartezeitSoftwarewatchdog.ValueChanged -= new System.EventHandler (on_spinbutton_WartezeitSoftwarewatchdog_value_changed);
						changed = true;
						spinbutton_WartezeitSoftwarewatchdog.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_WartezeitSoftwarewatchdog.ValueChanged += new System.EventHandler (on_spinbutton_WartezeitSoftwarewatchdog_value_changed);
			}
		}

		private void holeShutterEnable() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.SHUTTERENA);
				// (value < 0.5) == Active is true exactly when the device and the box disagree,
				// for example device 0 with the box checked.
				if ((value < 0.5) == checkbutton_ShutterEnable.Active) {
					lock (eventLock) {
						checkbutton_ShutterEnable.Toggled -= new System.EventHandler (on_checkbutton_ShutterEnable_toggled);
						changed = true;
						checkbutton_ShutterEnable.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_ShutterEnable.Toggled += new System.EventHandler (on_checkbutton_ShutterEnable_toggled);
			}
		}

		// holt den Zustand der "Laser AN" Freigabe
		private void holeLaserExtern() {
			bool toggled;
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.LASEREXTON);
				toggled = (value > 0.5);
				// The box is written only when the device state differs.
				if (toggled != checkbutton_LaserExtern.Active) {
					lock (eventLock) {
						checkbutton_LaserExtern.Toggled -= new System.EventHandler (on_checkbutton_LaserExtern_toggled);
						changed = true;
						checkbutton_LaserExtern.Active = toggled;
					}
				}
			}
			finally {
				if (changed)
					checkbutton_LaserExtern.Toggled += new System.EventHandler (on_checkbutton_LaserExtern_toggled);
			}
		}

		// holt den Zustand der Pulsformung nach gating
		private void holeGating() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.GATING);
				// Same mismatch test as holeShutterEnable.
				if ((value < 0.5) == checkbutton_Gating.Active) {
					lock (eventLock) {
						checkbutton_Gating.Toggled -= new System.EventHandler (on_checkbutton_Gating_toggled);
						changed = true;
						checkbutton_Gating.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Gating.Toggled += new System.EventHandler (on_checkbutton_Gating_toggled);
			}
		}

		private void holePockelstartzeit() {
			double value;
			bool changed_pockelhold = false;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.POCKELTIMESTART);
				// A device value outside the current range widens that range first, so setting
				// Value does not clamp it. For example, range -300 to 800 and device value 900
				// give -300 to 900.
				if (value != spinbutton_Pockeltimestart.Value) {
					double temp_min, temp_max;
					spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
						changed = true;
						if (value < temp_min) {
							SpinButtonRangeChange (spinbutton_Pockeltimestart, value, temp_max);
						} else if (value > temp_max) {
							SpinButtonRangeChange (spinbutton_Pockeltimestart, temp_min, value);
						}
						spinbutton_Pockeltimestart.Value = value;
					}
					// Then the hold range is rebuilt from the new start, using the same rule as
					// the start handler.
					spinbutton_Pockeltimehold.GetRange (out temp_min, out temp_max);
					temp_max = spinbutton_Pulspause.Value - value;
					if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value) {
						temp_max = spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value;
					}
					lock (eventLock) {
						spinbutton_Pockeltimehold.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
						changed_pockelhold = true;
						SpinButtonRangeChange (spinbutton_Pockeltimehold, temp_min, temp_max);
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
				if (changed_pockelhold)
					spinbutton_Pockeltimehold.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
			}
		}

		private void holePockelhaltezeit ()
		{
			double value;
			bool changed = false;
			bool changed_pockelstart = false;
			try {
				value = mySchnittstelle.getValue (parameter.POCKELTIMEHOLD);
				// A hold value outside the current range widens the range before it is set, as in
				// holePockelstartzeit.
				if (value != spinbutton_Pockeltimehold.Value) {
					double temp_min, temp_max;
					spinbutton_Pockeltimehold.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimehold.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
						changed = true;
						if (value < temp_min) {
							SpinButtonRangeChange (spinbutton_Pockeltimehold, value, temp_max);
						} else if (value > temp_max) {
							SpinButtonRangeChange (spinbutton_Pockeltimehold, temp_min, value);
						}
						spinbutton_Pockeltimehold.Value = value;
					}
					// Then the start bound becomes pause minus hold, at most pause minus 1.
					spinbutton_Pockeltimestart.GetRange (out temp_min, out temp_max);
					temp_max = spinbutton_Pulspause.Value - value;
					if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value - 1) {
						temp_max = spinbutton_Pulspause.Value - 1;
					}
					lock (eventLock) {
						spinbutton_Pockeltimestart.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
						changed_pockelstart = true;
						SpinButtonRangeChange (spinbutton_Pockeltimestart, temp_min, temp_max);
					}
				}
			}
			finally {
				if (changed_pockelstart)
					spinbutton_Pockeltimestart.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart_value_changed);
				if (changed)
					spinbutton_Pockeltimehold.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold_value_changed);
			}
		}

		private void holePockelinvert() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.POCKELINVERT);
				// Same mismatch test; above 0.5 means inverted.
				if ((value < 0.5) == checkbutton_Pockelinvert.Active) {
					lock (eventLock) {
						checkbutton_Pockelinvert.Toggled -= new System.EventHandler (on_checkbutton_Pockelinvert_toggled);
						changed = true;
						checkbutton_Pockelinvert.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Pockelinvert.Toggled += new System.EventHandler (on_checkbutton_Pockelinvert_toggled);
			}
		}

		private void holeSoftstart() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.SOFTSTART);
				// Inverted, as in the handler: a device value below 0.5 means checked, so (value >
				// 0.5) == Active marks a mismatch.
				if ((value > 0.5) == checkbutton_Softstart.Active) {
					lock (eventLock) {
						checkbutton_Softstart.Toggled -= new System.EventHandler (on_checkbutton_Softstart_toggled);
						changed = true;
						checkbutton_Softstart.Active = (value < 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Softstart.Toggled += new System.EventHandler (on_checkbutton_Softstart_toggled);
			}
		}

		// Wert MASKE_SW_WATCHDOG holen
		private void holeMaske_Softwarewatchdog() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.ERRORWATCHDOG);
				// Same mismatch test for the watchdog mask bit.
				if ((value < 0.5) == checkbutton_Maske_Softwarewatchdog.Active) {
					lock (eventLock) {
						checkbutton_Maske_Softwarewatchdog.Toggled -= new System.EventHandler (on_checkbutton_Maske_Softwarewatchdog_toggled);
						changed = true;
						checkbutton_Maske_Softwarewatchdog.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Maske_Softwarewatchdog.Toggled += new System.EventHandler (on_checkbutton_Maske_Softwarewatchdog_toggled);
			}
		}

		// Wert MASKE_SHUTTER holen
		private void holeMaske_Shutter() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.ERRORSHUTTER);
				// Same mismatch test for the shutter mask bit.
				if ((value < 0.5) == checkbutton_Maske_Shutter.Active) {
					lock (eventLock) {
						checkbutton_Maske_Shutter.Toggled -= new System.EventHandler (on_checkbutton_Maske_Shutter_toggled);
						changed = true;
						checkbutton_Maske_Shutter.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Maske_Shutter.Toggled += new System.EventHandler (on_checkbutton_Maske_Shutter_toggled);
			}
		}

		// Wert GATING2 holen
		private void holeGating2() {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.GATING2);
				// Same mismatch test for gating channel 2.
				if ((value < 0.5) == checkbutton_Gating2.Active) {
					lock (eventLock) {
						checkbutton_Gating2.Toggled -= new System.EventHandler (on_checkbutton_Gating2_toggled);
						changed = true;
						checkbutton_Gating2.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Gating2.Toggled += new System.EventHandler (on_checkbutton_Gating2_toggled);
			}
		}

		// Wert POCKELSTART2 holen
		private void holePockelstartzeit2() {
			double value;
			bool changed_pp2hold = false;
			bool changed = false;
			try {
				value = mySchnittstelle.getValue (parameter.POCKELTIMESTART2);
				// Trigger 2 start: widen the range if needed, set the value, then rebuild the hold
				// range of trigger 2.
				if (value != spinbutton_Pockeltimestart2.Value) {
					double temp_min, temp_max;
					spinbutton_Pockeltimestart2.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimestart2.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart2_value_changed);
						changed = true;
						if (value < temp_min) {
							SpinButtonRangeChange (spinbutton_Pockeltimestart2, value, temp_max);
						} else if (value > temp_max) {
							SpinButtonRangeChange (spinbutton_Pockeltimestart2, temp_min, value);
						}
						spinbutton_Pockeltimestart2.Value = value;
					}
					spinbutton_Pockeltimehold2.GetRange (out temp_min, out temp_max);
					temp_max = spinbutton_Pulspause.Value - value;
					if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value) {
						temp_max = spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value;
					}
					lock (eventLock) {
						spinbutton_Pockeltimehold2.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold2_value_changed);
						changed_pp2hold = true;
						SpinButtonRangeChange (spinbutton_Pockeltimehold2, temp_min, temp_max);
					}
				}
			}
			finally {
				if (changed)
					spinbutton_Pockeltimestart2.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart2_value_changed);
				if (changed_pp2hold)
					spinbutton_Pockeltimehold2.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold2_value_changed);
			}
		}

		// Wert POCKELHOLD2 holen
		private void holePockelhaltezeit2 () {
			double value;
			bool changed = false;
			bool changed_pp2start = false;
			try {
				value = mySchnittstelle.getValue (parameter.POCKELTIMEHOLD2);
				// Trigger 2 hold: widen the range if needed, set the value, then rebuild the start
				// range of trigger 2.
				if (value != spinbutton_Pockeltimehold2.Value) {
					double temp_min, temp_max;
					spinbutton_Pockeltimehold2.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimehold2.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold2_value_changed);
						changed = true;
						if (value < temp_min) {
							SpinButtonRangeChange (spinbutton_Pockeltimehold2, value, temp_max);
						} else if (value > temp_max) {
							SpinButtonRangeChange (spinbutton_Pockeltimehold2, temp_min, value);
						}
						spinbutton_Pockeltimehold2.Value = value;
					}
					spinbutton_Pockeltimestart2.GetRange (out temp_min, out temp_max);
					temp_max = spinbutton_Pulspause.Value - value;
					if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value - 1) {
						temp_max = spinbutton_Pulspause.Value - 1;
					}
					lock (eventLock) {
						spinbutton_Pockeltimestart2.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart2_value_changed);
						changed_pp2start = true;
						SpinButtonRangeChange (spinbutton_Pockeltimestart2, temp_min, temp_max);
					}
				}
			}
			finally {
				if (changed_pp2start)
					spinbutton_Pockeltimestart2.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart2_value_changed);
				if (changed)
					spinbutton_Pockeltimehold2.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold2_value_changed);
			}
		}

		// Wert POCKELINVERT2 holen
		private void holePockelinvert2 () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.POCKELINVERT2);
				// Same mismatch test for trigger 2 inversion.
				if ((value < 0.5) == checkbutton_Pockelinvert2.Active) {
					lock (eventLock) {
						checkbutton_Pockelinvert2.Toggled -= new System.EventHandler (on_checkbutton_Pockelinvert2_toggled);
						changed = true;
						checkbutton_Pockelinvert2.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Pockelinvert2.Toggled += new System.EventHandler (on_checkbutton_Pockelinvert2_toggled);
			}
		}

		// Wert GATING3 holen
		private void holeGating3 () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.GATING3);
				// Same mismatch test for gating channel 3.
				if ((value < 0.5) == checkbutton_Gating3.Active) {
					lock (eventLock) {
						checkbutton_Gating3.Toggled -= new System.EventHandler (on_checkbutton_Gating3_toggled);
						changed = true;
						checkbutton_Gating3.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Gating3.Toggled += new System.EventHandler (on_checkbutton_Gating3_toggled);
			}
		}

		// Wert POCKELSTART3 holen
		private void holePockelstartzeit3 () {
			double value;
			bool changed_pockelstart = false;
			bool changed_pockelhold = false;
			try {
				value = mySchnittstelle.getValue (parameter.POCKELTIMESTART3);
				// Trigger 3 start, handled like triggers 1 and 2.
				if (value != spinbutton_Pockeltimestart3.Value) {
					double temp_min, temp_max;
					spinbutton_Pockeltimestart3.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimestart3.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart3_value_changed);
						changed_pockelstart = true;
						if (value < temp_min) {
							SpinButtonRangeChange (spinbutton_Pockeltimestart3, value, temp_max);
						} else if (value > temp_max) {
							SpinButtonRangeChange (spinbutton_Pockeltimestart3, temp_min, value);
						}
						spinbutton_Pockeltimestart3.Value = value;
					}
					spinbutton_Pockeltimehold3.GetRange (out temp_min, out temp_max);
					temp_max = spinbutton_Pulspause.Value - value;
					if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value) {
						temp_max = spinbutton_Pulspause.Value + spinbutton_Pulsdauer.Value;
					}
					lock (eventLock) {
						spinbutton_Pockeltimehold3.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold3_value_changed);
						changed_pockelhold = true;
						SpinButtonRangeChange (spinbutton_Pockeltimehold3, temp_min, temp_max);
					}
				}
			}
			finally {
				if (changed_pockelstart)
					spinbutton_Pockeltimestart3.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart3_value_changed);
				if (changed_pockelhold)
					spinbutton_Pockeltimehold3.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold3_value_changed);
			}
		}

		// Wert POCKELHOLD3 holen
		private void holePockelhaltezeit3 () {
			double value;
			bool changed = false;
			bool changed_pockelstart = false;
			try {
				value = mySchnittstelle.getValue (parameter.POCKELTIMEHOLD3);
				// Trigger 3 hold, handled like triggers 1 and 2.
				if (value != spinbutton_Pockeltimehold3.Value) {
					double temp_min, temp_max;
					spinbutton_Pockeltimehold3.GetRange (out temp_min, out temp_max);
					lock (eventLock) {
						spinbutton_Pockeltimehold3.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimehold3_value_changed);
						changed = true;
						if (value < temp_min) {
							SpinButtonRangeChange (spinbutton_Pockeltimehold3, value, temp_max);
						} else if (value > temp_max) {
							SpinButtonRangeChange (spinbutton_Pockeltimehold3, temp_min, value);
						}
						spinbutton_Pockeltimehold3.Value = value;
					}
					spinbutton_Pockeltimestart3.GetRange (out temp_min, out temp_max);
					temp_max = spinbutton_Pulspause.Value - value;
					if (temp_max < temp_min || temp_max > spinbutton_Pulspause.Value - 1) {
						temp_max = spinbutton_Pulspause.Value - 1;
					}
					lock (eventLock) {
						spinbutton_Pockeltimestart3.ValueChanged -= new System.EventHandler (on_spinbutton_Pockeltimestart3_value_changed);
						changed_pockelstart = true;
						SpinButtonRangeChange (spinbutton_Pockeltimestart3, temp_min, temp_max);
					}
				}
			}
			finally {
				if (changed_pockelstart)
					spinbutton_Pockeltimestart3.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimestart3_value_changed);
				if (changed)
					spinbutton_Pockeltimehold3.ValueChanged += new System.EventHandler (on_spinbutton_Pockeltimehold3_value_changed);
			}
		}

		// Wert POCKELINVERT3 holen
		private void holePockelinvert3 () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.POCKELINVERT3);
				// Same mismatch test for trigger 3 inversion.
				if ((value < 0.5) == checkbutton_Pockelinvert3.Active) {
					lock (eventLock) {
						checkbutton_Pockelinvert3.Toggled -= new System.EventHandler (on_checkbutton_Pockelinvert3_toggled);
						changed = true;
						checkbutton_Pockelinvert3.Active = (value > 0.5);
					}
				}
			}
			finally {
				if (changed)
					checkbutton_Pockelinvert3.Toggled += new System.EventHandler (on_checkbutton_Pockelinvert3_toggled);
			}
		}

		private void holeCANIDSend () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.CANIDSEND);
				// CAN send ID is written only when it differs.
				if (value != spinbutton_CANIDSend.Value) {
					lock (eventLock) {
						spinbutton_CANIDSend.ValueChanged -= new System.EventHandler (on_spinbutton_CANIDSend_value_changed);
						changed = true;
						spinbutton_CANIDSend.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_CANIDSend.ValueChanged += new System.EventHandler (on_spinbutton_CANIDSend_value_changed);
			}
		}

		private void holeCANIDReceive () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.CANIDRECEIVE);
				// CAN receive ID is written only when it differs.
				if (value != spinbutton_CANIDReceive.Value) {
					lock (eventLock) {
						spinbutton_CANIDReceive.ValueChanged -= new System.EventHandler (on_spinbutton_CANIDReceive_value_changed);
						changed = true;
						spinbutton_CANIDReceive.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_CANIDReceive.ValueChanged += new System.EventHandler (on_spinbutton_CANIDReceive_value_changed);
			}
		}

		private void holeCANIDBroadcast () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.CANIDBROADCAST);
				// CAN broadcast ID is written only when it differs.
				if (value != spinbutton_CANIDBroadcast.Value) {
					lock (eventLock) {
						spinbutton_CANIDBroadcast.ValueChanged -= new System.EventHandler (on_spinbutton_CANIDBroadcast_value_changed);
						changed = true;
						spinbutton_CANIDBroadcast.Value = value;
					}
				}
			}
			finally {
				if (changed)
					spinbutton_CANIDBroadcast.ValueChanged += new System.EventHandler (on_spinbutton_CANIDBroadcast_value_changed);
			}
		}

		private void holeCANSpeed () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.CANSPEED);
				// The device value must match a table entry exactly. An unknown value is reported,
				// and the combo is left unchanged.
				int index = Array.IndexOf (Schnittstelle.CANSpeedValues, value);
				if (index < 0 || index > Schnittstelle.CANSpeedValues.Length - 1) {
					Meldung (String.Format (Mono.Unix.Catalog.GetString ("Unbekannte Antwort bei CAN-Geschwindigkeit: {0}"), value));
					return;
				}
				if (index != combobox_CANGeschwindigkeit.Active) {
					lock (eventLock) {
						combobox_CANGeschwindigkeit.Changed -= new System.EventHandler (on_combobox_CANGeschwindigkeit_changed);
						changed = true;
						combobox_CANGeschwindigkeit.Active = index;
					}
				}
			}
			finally {
				if (changed)
					combobox_CANGeschwindigkeit.Changed += new System.EventHandler (on_combobox_CANGeschwindigkeit_changed);
			}
		}

		private void holeSerialSpeed () {
			bool changed = false;
			try {
				double value = mySchnittstelle.getValue (parameter.SERIALSPEED);
				// Serial speed is matched after conversion to int. An unknown value is reported,
				// and the combo is left unchanged.
				int index = Array.IndexOf (Schnittstelle.SerielleGeschwindigkeiten, (int)value);
				if (index < 0 || index > Schnittstelle.SerielleGeschwindigkeiten.Length - 1) {
					Meldung (String.Format (Mono.Unix.Catalog.GetString ("Unbekannte Antwort bei serieller Geschwindigkeit: {0}"), value));
					return;
				}
				if (index != combobox_SerielleGeschwindigkeit.Active) {
					lock (eventLock) {
						combobox_SerielleGeschwindigkeit.Changed -= new System.EventHandler (on_combobox_SerielleGeschwindigkeit_changed);
						changed = true;
						combobox_SerielleGeschwindigkeit.Active = index;
					}
				}
			}
			finally {
				if (changed)
					combobox_SerielleGeschwindigkeit.Changed += new System.EventHandler (on_combobox_SerielleGeschwindigkeit_changed);
			}
		}
		#endregion

		// konfiguriert die SpinButtons
		private void KonfiguriereSpinButtons ()
		{
			// Adjustment arguments are value, lower, upper, step, page and page size; Configure
			// adds climb rate and digits. For example, Sollstrom runs from 0 to 500 in 0.1 steps
			// with 2 digits.
			spinbutton_Sollstrom.Configure (new Gtk.Adjustment (
				0, 0, 500, 0.1, 1.0, 0), 1.0, 2);
			spinbutton_Vorpulsstrom.Configure (new Gtk.Adjustment (
				0, 0, 500, 0.1, 1.0, 0), 1.0, 2);
			spinbutton_Vorpulsdauer.Configure (new Gtk.Adjustment (
				0, 0, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_GrenzstromPuls.Configure (new Gtk.Adjustment (
				0, 0, 2000, 0.1, 1.0, 0), 1.0, 2);
			spinbutton_GrenzstromCW.Configure (new Gtk.Adjustment (
				0, 0, 2000, 0.1, 1.0, 0), 1.0, 2);
			// Bias starts with a range of 0 to 2 until a mode setup sets the device maximum.
			spinbutton_Biasstrom.Configure (new Gtk.Adjustment (
				0, 0, 2, 0.01, 0.1, 0.0), 0.1, 2);
			// Pulse duration and pause start at 50 to 1000000, and mode setup later replaces these
			// bounds.
			spinbutton_Pulsdauer.Configure (new Gtk.Adjustment (
				50, 50, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Pulspause.Configure (new Gtk.Adjustment (
				50, 50, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Pulsfrequenz.Configure (new Gtk.Adjustment (
				0.5, 0.5, 10000, 1.0, 10.0, 0), 1.0, 3);
			spinbutton_Pockeltimehold.Configure (new Gtk.Adjustment (
				1, 1, 1000000, 1.0, 10.0, 0), 1.0, 0);
			// Pockels start allows negative values down to -1000000, so a trigger can begin before
			// the pulse. Hold starts at 1.
			spinbutton_Pockeltimestart.Configure (new Gtk.Adjustment (
				0, -1000000, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Pockeltimehold2.Configure (new Gtk.Adjustment (
				1, 1, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Pockeltimestart2.Configure (new Gtk.Adjustment (
				0, -1000000, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Pockeltimehold3.Configure (new Gtk.Adjustment (
				1, 1, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Pockeltimestart3.Configure (new Gtk.Adjustment (
				0, -1000000, 1000000, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_WartezeitSoftwarewatchdog.Configure (new Gtk.Adjustment (
				1, 1, 65535, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_Burstanzahl.Configure (new Gtk.Adjustment (
				1, 1, 65535, 1.0, 10.0, 0), 1.0, 0);
			// Delay runs in steps of 25 up to 65535*1000. SnapToTicks rounds typed values to a
			// multiple of 25, which keeps the division by 25 in the handler whole.
			spinbutton_TriggerPulsverzoegerung.Configure (new Gtk.Adjustment (
				0, 0, 65535 * 1000, 25, 250.0, 0), 1.0, 0);
			spinbutton_TriggerPulsverzoegerung.SnapToTicks = true;
			spinbutton_Softstart_Startstrom.Configure (new Gtk.Adjustment (
				0, 0, 100, 0.1, 1.0, 0), 0.1, 3);
			spinbutton_Softstart_Inkrement.Configure (new Gtk.Adjustment (
				0, 0, 100, 0.1, 1.0, 0), 0.1, 3);
			// CAN IDs run from 1 to 2048, snapped to whole numbers.
			spinbutton_CANIDSend.Configure (new Gtk.Adjustment (
				1, 1, 2048, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_CANIDSend.SnapToTicks = true;
			spinbutton_CANIDReceive.Configure (new Gtk.Adjustment (
				1, 1, 2048, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_CANIDReceive.SnapToTicks = true;
			spinbutton_CANIDBroadcast.Configure (new Gtk.Adjustment (
				1, 1, 2048, 1.0, 10.0, 0), 1.0, 0);
			spinbutton_CANIDBroadcast.SnapToTicks = true;
		}

		/// <summary>
		/// Formats hours and minutes, so 12 and 5 give "12h 5min". The format "#0" prints 0 rather
		/// than an empty string.
		/// </summary>
		private string LaufZeit (uint Stunden, uint Minuten)
		{
			return Stunden.ToString ("#0") + "h " + Minuten.ToString ("#0") + "min";
		}

		/// <summary>
		/// Replaces the error description text, so a message stays until holeError or another
		/// message writes the view again.
		/// </summary>
		private void Meldung (string meldung)
		{
			textview_ErrorDescription.Buffer.Text = meldung;
		}
		#endregion
	} // of class
} // of namespace
