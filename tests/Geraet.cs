// Testhilfe: der Lasertreiber-Stand-in aus stubs/ an einem socat-Pseudoterminalpaar
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace astatine
{
	/// <summary>
	/// Runs the stub from stubs/ behind a socat pseudoterminal pair in a fresh temporary directory.
	/// The program opens Port, and the stub serves the other end; the stub's console log is
	/// collected for the checks.
	/// </summary>
	public class Geraet : IDisposable
	{
		// Ende, das das Programm oeffnet
		public readonly string Port;
		readonly string verzeichnis;
		readonly Process socat, treiber;
		/// <summary>
		/// Written by the output event thread and read by the test thread, so both sides lock it.
		/// </summary>
		readonly StringBuilder ausgabe = new StringBuilder ();

		// Registerzeilen ueberschreiben die aus stubs/register.txt
		public Geraet (params string[] register)
		{
			verzeichnis = Path.Combine (Path.GetTempPath (), "astatine-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (verzeichnis);
			Port = Path.Combine (verzeichnis, "laser");
			string ende = Path.Combine (verzeichnis, "geraet");
			string datei = Path.Combine (verzeichnis, "register.txt");
			// The extra lines are appended after the default file, and the stub assigns registers
			// in file order, so a repeated number takes the later value.
			File.WriteAllText (datei, File.ReadAllText ("stubs/register.txt") + String.Join ("\n", register) + "\n");
			socat = Process.Start ("socat", String.Format ("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", Port, ende));
			// The stub may only start once socat has created the link for its end.
			Warte (() => File.Exists (ende));
			// 4711 is the user mode code the stub accepts, the same code the window tests enter.
			ProcessStartInfo info = new ProcessStartInfo ("mono", String.Format ("stubs/lasertreiber.exe {0} {1} 4711", ende, datei));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			treiber = Process.Start (info);
			treiber.OutputDataReceived += (s, e) => { lock (ausgabe) ausgabe.AppendLine (e.Data); };
			treiber.BeginOutputReadLine ();
			Warte (() => Ausgabe ().Contains ("Stand-in"));
		}

		public string Ausgabe ()
		{
			lock (ausgabe)
				return ausgabe.ToString ();
		}

		// Hat das Geraet den Befehl erhalten (und so beantwortet)?
		public bool Erhielt (string befehl, string antwort = "OK")
		{
			string zeile = "\n" + befehl + " -> " + antwort + "\n";
			Warte (() => Ausgabe ().Contains (zeile));
			return Ausgabe ().Contains (zeile);
		}

		/// <summary>
		/// Waits up to 500 × 10 ms, about five seconds, and returns nothing, so callers test the
		/// condition again.
		/// </summary>
		static void Warte (Func<bool> bedingung)
		{
			for (int i = 0; i < 500 && !bedingung (); i++)
				Thread.Sleep (10);
		}

		public void Dispose ()
		{
			// The stub is stopped before socat, and both exits are awaited before the directory
			// holding the links and the register file is deleted.
			treiber.Kill ();
			socat.Kill ();
			treiber.WaitForExit ();
			socat.WaitForExit ();
			Directory.Delete (verzeichnis, true);
		}
	}
}
