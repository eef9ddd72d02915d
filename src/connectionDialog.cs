/*
 * A dialog for choosing a connection type, port name and speed, built from a Glade table added to
 * the dialog's VBox. The constructor fills the type, name and speed combos in that order, and the
 * change handlers refill speeds and names before re-checking all three fields. Apply (Ok) starts
 * disabled and is enabled only when every combo holds text and the name is not the placeholder.
 * Callers read the choices through the three properties.
 */
using System;
using Gtk;
using Glade;
using Mono.Unix;
using System.IO.Ports;

namespace astatine
{
	public class connectionDialog : Gtk.Dialog
	{
		[Widget] Table connectionTable;
		[Widget] ComboBox Schnittstellengeschwindigkeit;
		[Widget] ComboBoxEntry Schnittstellenname;
		[Widget] ComboBox typ_schnittstelle;
		
		Button okButton;

		/// <summary>
		/// Counts the entries SetNames appended to the name combo, so a later call removes exactly
		/// that many before probing again.
		/// </summary>
		int AnzahlPorts;

		public connectionDialog (string title, Window win, Gtk.DialogFlags f) : base (title, win, f, new object [] {
            Gtk.Stock.Apply, ResponseType.Ok, Gtk.Stock.Cancel, ResponseType.Cancel, null })
        {
			Glade.XML gxml = new Glade.XML (null, "connectionDialogTable.glade", "connectionTable", "astatine");
            gxml.Autoconnect(this);
            this.VBox.Add(connectionTable);

            // Stays disabled until checkBoxes finds all three fields filled.
            this.SetResponseSensitive(ResponseType.Ok, false);

            AnzahlPorts = 0;
            SetTypes();
            SetNames();
            SetSpeed();
            typ_schnittstelle.Active = 0;
		}

		private void SetTypes() {
			typ_schnittstelle.RemoveText(0);
			try {
				typ_schnittstelle.AppendText("RS232");
			} catch (Exception) { }
		}
		private void SetNames() {
			SerialPort test;
			string portbaseName;
			string nameBase;
			int min = 0;

			if (AnzahlPorts > 0) {
				for (int i=0;i<AnzahlPorts;i++) {
					Schnittstellenname.RemoveText(0);
				}	
				AnzahlPorts = 0;
			}

			if (Environment.OSVersion.ToString().Contains("Windows")) {
				portbaseName = @"\\.\COM";
				nameBase = "COM";
				min = 1; // No COM0 on Windows plattform
			} else {
                portbaseName = "/dev/ttyS";
                nameBase = portbaseName;
            }
            // Probes eleven port numbers, min through min+10: COM1 to COM11 on Windows, /dev/ttyS0
            // to ttyS10 elsewhere. A port that opens and closes without throwing is listed, and
            // any exception skips it.
            for (int i = min; i <= min+10; i++) {
                try {
                    test = new SerialPort(portbaseName + i.ToString(), 2400);
                    test.Open();
                    test.Close();
                    test.Dispose();
                    Schnittstellenname.AppendText(nameBase + i.ToString());
                    AnzahlPorts++;

				} catch {
				}	
			}
			if (AnzahlPorts > 0) {
				Schnittstellenname.Active = 0;
			} else {
				// With no openable port the entry shows a placeholder text, which checkBoxes counts
				// as empty.
				Schnittstellenname.Entry.Text = Catalog.GetString("Schnittstellenname");
			}
		}
		private void SetSpeed() {
			if (typ_schnittstelle.ActiveText == "RS232") {
				// The number of rows removed comes from the CAN list's length. The serial speeds
				// are then appended and 57600 is preselected. If 57600 were absent, IndexOf would
				// give -1 and no row would be active.
				for (int i=0;i<Schnittstelle.CANGeschwindigkeiten.Length;i++) {
					Schnittstellengeschwindigkeit.RemoveText(0);
				}
				foreach (int geschwindigkeit in Schnittstelle.SerielleGeschwindigkeiten) {
					Schnittstellengeschwindigkeit.AppendText(geschwindigkeit.ToString());
				}
				Schnittstellengeschwindigkeit.Active = System.Array.IndexOf(Schnittstelle.SerielleGeschwindigkeiten, 57600);
			}
			else if (typ_schnittstelle.ActiveText == "CAN") {
				for (int i=0;i<Schnittstelle.SerielleGeschwindigkeiten.Length;i++) {
					Schnittstellengeschwindigkeit.RemoveText(0);
				}
				foreach (string str in Schnittstelle.CANGeschwindigkeiten) {
					Schnittstellengeschwindigkeit.AppendText(str);
				}
			} else {
				for (int i=0;i<Schnittstelle.SerielleGeschwindigkeiten.Length;i++) {
					Schnittstellengeschwindigkeit.RemoveText(0);
				}
			}
		}

		public string connectionName {
			get {
				string result = Schnittstellenname.ActiveText.Trim();
				// A leading \\.\ is removed, so "\\.\COM3" becomes "COM3".
				if (result.StartsWith(@"\\.\")) result = result.Remove(0,4);
				return result;
			}
		}
		public Schnittstelle.SchnittstellenTyp connectionType {
			get {
				return Schnittstelle.String2Typ(typ_schnittstelle.ActiveText);
			}
		}
		public int connectionSpeed {
			get {
				// A null ActiveText converts to 0. Non-integer text makes Convert.ToInt32 throw a
				// FormatException.
				return Convert.ToInt32(Schnittstellengeschwindigkeit.ActiveText);
			}
		}

		private void on_type_changed (object sender, EventArgs args) {
			// Speeds are refreshed before the ports are probed again. checkBoxes runs last, so it
			// sees the final state of both combos.
			SetSpeed();
			SetNames();
			checkBoxes();
		}
		private void on_speed_changed (object sender, EventArgs args) {
			checkBoxes();
		}
		private void on_name_changed (object sender, EventArgs args) {
			checkBoxes();
		}

		private void checkBoxes () {
			// True when the name is empty or still the translated placeholder that SetNames sets.
			bool namensfeld = String.IsNullOrEmpty(Schnittstellenname.ActiveText) || Schnittstellenname.ActiveText == Catalog.GetString("Schnittstellenname");
			bool speedfeld = String.IsNullOrEmpty(Schnittstellengeschwindigkeit.ActiveText);
			bool typfeld = String.IsNullOrEmpty(typ_schnittstelle.ActiveText);
			if (namensfeld || speedfeld || typfeld) {
				this.SetResponseSensitive(ResponseType.Ok, false);
			} else {
                this.SetResponseSensitive(ResponseType.Ok, true);
			}
		}
	}
}
