using System;
using NUnit.Framework;

namespace astatine
{
	// Das serielle Protokoll gegen den Stand-in aus stubs/ am Pseudoterminal
	[TestFixture]
	public class SchnittstelleTest
	{
		Geraet geraet;
		Schnittstelle schnittstelle;

		[SetUp]
		public void Oeffnen ()
		{
			geraet = new Geraet ();
			schnittstelle = new Schnittstelle (Schnittstelle.SchnittstellenTyp.RS232, geraet.Port, 57600);
		}

		[TearDown]
		public void Aufraeumen ()
		{
			schnittstelle.Close ();
			geraet.Dispose ();
		}

		[Test]
		public void OeffnenLesenSchliessen ()
		{
			Assert.IsTrue (schnittstelle.IsOpen);
			Assert.IsTrue (geraet.Erhielt ("QUIET", "1"));
			Assert.AreEqual (10234, schnittstelle.getValue (parameter.SERIALNUMBER));
			Assert.AreEqual (1.9, schnittstelle.getValue (parameter.SOFTWAREVERSION));
			schnittstelle.Close ();
			Assert.IsFalse (schnittstelle.IsOpen);
		}

		[Test]
		public void Schreiben ()
		{
			double wert = 12.5;
			Assert.IsTrue (schnittstelle.putValue (parameter.NOMCURRENT, ref wert));
			Assert.AreEqual (12.5, schnittstelle.getValue (parameter.NOMCURRENT));
			// Abgelehnt: der ref-Wert haelt danach, was das Geraet meldet
			wert = 99;
			Assert.IsFalse (schnittstelle.putValue (parameter.ACTCURRENT, ref wert));
			Assert.AreEqual (12.5, wert);
			Assert.IsTrue (geraet.Erhielt ("P30 99", "ERROR"));
		}

		[Test]
		public void OhneAntwort ()
		{
			// Ein Register, das das Geraet nicht kennt, ist ein Lesefehler, kein Wert 0
			Assert.Throws<ApplicationException> (() => schnittstelle.getValue (99));
			Assert.IsTrue (schnittstelle.putValueNoAnswer (parameter.FRAM, 0));
			Assert.IsTrue (geraet.Erhielt ("P14 0"));
		}
	}
}
