// Stand-in fuer den Lasertreiber (ein Geraet, hier nicht nachgebaut): beantwortet die Befehle
// des Programms an einer seriellen Schnittstelle aus einer Registertabelle.
// Aufruf: mono lasertreiber.exe PORT REGISTERDATEI CODE
// Registerdatei: je Zeile "Nummer Wert", ein drittes Wort "ro" sperrt das Register gegen Schreiben.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace astatine
{
	static class Lasertreiber
	{
		static Dictionary<uint, string> Register = new Dictionary<uint, string> ();
		static List<uint> NurLesen = new List<uint> ();

		public static void Main (string[] args)
		{
			uint nummer;
			foreach (string zeile in File.ReadAllLines (args[1])) {
				string[] teile = zeile.Split (new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (teile.Length < 2 || !UInt32.TryParse (teile[0], out nummer))
					continue;
				Register[nummer] = teile[1];
				if (teile.Length > 2 && teile[2] == "ro")
					NurLesen.Add (nummer);
			}
			SerialPort port = new SerialPort (args[0], 57600);
			port.Open ();
			Console.WriteLine ("Lasertreiber-Stand-in an " + args[0]);
			while (true) {
				string befehl = port.ReadTo ("\r").Trim ();
				string antwort = Antwort (befehl, args[2]);
				port.Write (antwort + "\r\n");
				Console.WriteLine (befehl + " -> " + antwort);
			}
		}

		static string Antwort (string befehl, string code)
		{
			uint nummer;
			if (befehl == "QUIET")
				return "1";
			if (befehl.StartsWith ("G") && UInt32.TryParse (befehl.Substring (1), out nummer))
				return Register.ContainsKey (nummer) ? Register[nummer] : "ERROR";
			string[] teile = befehl.Split (' ');
			if (befehl.StartsWith ("P") && teile.Length == 2 && UInt32.TryParse (teile[0].Substring (1), out nummer)) {
				// 13: Benutzermodus 2 nur mit dem richtigen Code; 14: im FRAM speichern
				if (nummer == 13)
					teile[1] = (teile[1] == code) ? "2" : "1";
				if (nummer == 14)
					return "OK";
				if (Register.ContainsKey (nummer) && !NurLesen.Contains (nummer)) {
					Register[nummer] = teile[1];
					return "OK";
				}
			}
			return "ERROR";
		}
	}
}
