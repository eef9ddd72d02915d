/*
 * Starts the GTK user interface and provides a serial-port link to a device that speaks a
 * line-based text protocol: "P<n> <value>\r" writes a parameter, "G<n>\r" reads one, and the
 * device answers with OK, ERROR or a value, each line ending in "\r". Schnittstelle opens the port
 * in its constructor, clears stale input and repeats QUIET until the device replies "1". It then
 * serializes every command through io_lock, while a busy flag lets Close, Dispose and readTimeout
 * wait for a running command. The parameter class holds the parameter numbers and turns error
 * numbers into localized texts.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Gtk;
using Glade;
using GLib;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Linq;

namespace astatine
{
	static class Programm 
	{
		static public void WriteLine(string line) 
		{
	    	// Console.Out is flushed before and after the write, so earlier buffered output comes
	    	// out first and this line is not held back in the buffer.
	    	TextWriter stdOut = Console.Out;
	    	stdOut.Flush();
			Console.WriteLine(line);
			stdOut.Flush();
		}
		
		[STAThread]
		public static void Main(string[] args)
		{	
			// Any exception from start-up or the GTK main loop ends the program with its message.
			try 
			{
				// Loads translations for the "astatine" domain from ./locale, a path relative to
				// the current working directory. It runs first so that every Catalog.GetString
				// call, such as those in parameter.Fehler, can find them.
				Mono.Unix.Catalog.Init("astatine", "./locale");

				// GTK must be initialised before any window is built. Run then blocks in the main
				// loop until the application quits, so Main returns only after that.
				Application.Init ();
				new MainWindow ();
				Application.Run ();
			}
			catch(Exception e) 
			{
				Console.Error.WriteLine(e);
			}
		}
		public const string version = "1.3";
	}
			
	/*********************************** Schnittstelle *******************************/
	public class Schnittstelle : IDisposable 
	{
		/// <summary>
		/// Only RS232 can be opened. Open throws NotImplementedException for CAN, and since the
		/// constructor calls Open, a CAN instance is never created.
		/// </summary>
		public enum SchnittstellenTyp : int { RS232=0, CAN=1 };

		/// <summary>
		/// Its text "CAN" doubles as the case label that String2Typ matches, so changing it changes
		/// which input parses as CAN.
		/// </summary>
		private const string strCANNotImplemented = "CAN";
		private const string strErrorNotOpen = "Device is not Open";
		private const string strErrorNotSupportedPort = "Type of port not supported";
		private const string strErrorOpenPort = "No port to open"; 
		private const string strErrorChangeName = "Unable to change PortName when port is open.";
		private const string strErrorChangeSpeed = "Unable to change PortSpeed when port is open."; 
		private const string strErrorToBusy = "Port to busy";
		
		/// <summary>
		/// Baud rates offered for RS232. The constructor accepts any int and passes it straight to
		/// SerialPort.
		/// </summary>
		public static readonly int[] SerielleGeschwindigkeiten  = new int[]{ 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
		public static readonly string[] CANGeschwindigkeiten = new string[] { "50000", "125000", "250000", "500000", "1000000" };
		/// <summary>
		/// Holds the same entries as CANGeschwindigkeiten at the same index, divided by 1000:
		/// "125000" at index 1 pairs with 125.0.
		/// </summary>
		public static readonly double[] CANSpeedValues = new double[]{ 50.0, 125.0, 250.0, 500.0, 1000.0 };
		
		public static Schnittstelle.SchnittstellenTyp String2Typ(string s)
		{
			// Upper-casing makes the match case-insensitive, so "rs232" yields RS232. A null
			// string throws NullReferenceException here, and anything unmatched reaches the
			// ArgumentException carrying the upper-cased text.
			s = s.ToUpper();
			switch(s)
			{	
				case "RS232":
					return SchnittstellenTyp.RS232;
				case strCANNotImplemented:
					return SchnittstellenTyp.CAN;
			}
			throw new ArgumentException(s + " is not a valid type");
		}
		
		private bool WaitForNotBusy()
		{
			// Polls the busy flag with a 1 ms sleep per round, without taking io_lock. The limit
			// is myReadTimeout * 10 polls, so with the default 4000 ms the wait gives up after
			// 40000 polls (at least 40 seconds) by throwing the busy error.
			int counter = 1;
			while(busy == true)
			{
				System.Threading.Thread.Sleep(1);
				counter++;
				if(counter > myReadTimeout * 10)
				{
					throw new Exception(strErrorToBusy);
				}
			}
			return true;
		}
		
		public bool Busy
		{
			get
			{
				return busy;
			}
		}

		
		public int readTimeout
		{
			set
			{
				// Any failure, including a busy timeout, an unsupported type or a missing port
				// object, is swallowed and myReadTimeout keeps its old value. Callers have to read
				// the property back to learn whether the change took.
				try
				{
					switch(portType)
					{
						case SchnittstellenTyp.RS232:
							WaitForNotBusy();
							((SerialPort)myPort).ReadTimeout=value;
						 	// Reads the timeout back from the port, so the stored value is what
						 	// SerialPort actually accepted. WaitForNotBusy also scales its limit
						 	// from it.
						 	myReadTimeout = ((SerialPort)myPort).ReadTimeout;
							break;
						default:
							throw new Exception(strErrorNotSupportedPort);
					}
				}
				catch(Exception)
				{
				}
			}
			get
			{
				return myReadTimeout;
			}
		}
		
		private void Open()
		{
			// Called only from the constructor, after all settings are stored. It creates and
			// opens the port, discards leftovers in both buffers, then runs the ERROR drain and
			// the QUIET handshake below.
			if(portType == SchnittstellenTyp.RS232)
			{
				try
				{
					myPort = new SerialPort(portName, portSpeed);
					((SerialPort)myPort).Open();
					((SerialPort)myPort).ReadTimeout = myReadTimeout;
					((SerialPort)myPort).WriteTimeout = 1000; //default 1s
					((SerialPort)myPort).DiscardOutBuffer();
					((SerialPort)myPort).DiscardInBuffer();
					
					((SerialPort)myPort).Write("\r"); //such ERROR in Eingangspuffer... gibt evtl. Fehler beim Öffnen wenn im Ausgangspuffer ein OK ist und Timeout kleiner 400ms

					string s;
					// Reads replies up to each "\r" until the device answers the lone "\r" with
					// ERROR. If no ERROR arrives within ReadTimeout, the TimeoutException ends the
					// loop and counts as success. Either way the input buffer is discarded
					// afterwards.
					try
					{
										
						do
						{
							s = ((SerialPort)myPort).ReadTo("\r").Trim();
						}while(s != "ERROR");
		
					}
					catch(TimeoutException)
					{
						//nothing, ist o.k.
					}
					finally
					{
						((SerialPort)myPort).DiscardInBuffer(); 
					}
					
						((SerialPort)myPort).Write("QUIET\r");
						// Handshake: a QUIET answered with "0" is sent again, "1" ends it, and any
						// other line is skipped. ReadLine stops at the port's NewLine rather than
						// "\r", and a reply that never comes throws TimeoutException, which the
						// outer catch turns into a failed open.
						bool ende = false;
						do
						{
							string responseString = ((SerialPort)myPort).ReadLine().Trim();
							if(responseString == "0")
							{
								((SerialPort)myPort).Write("QUIET\r");
							} 
							else if(responseString =="1")
							{
								ende = true;
							}
						}while (ende == false);
				}
				catch(Exception ex)
				{
					// myPort is still null if the SerialPort constructor itself threw, so there is
					// nothing to close then.
					if(myPort != null)
					{
						((SerialPort)myPort).Close();
						((SerialPort)myPort).Dispose();
					}
					// Only the message survives. The original exception type, such as
					// TimeoutException, and its stack trace are replaced by a plain Exception
					// after the port has been closed.
					throw new Exception(ex.Message);
				}
			}
			else
			{
				// Enum.GetName gives the type's name, so a CAN port fails with the message "CAN".
				throw new NotImplementedException(Enum.GetName(typeof(SchnittstellenTyp), portType));
			}
		}
		
		public bool IsOpen
		{
			get
			{
				if(myPort == null)
					return false;
					
				try
				{
					switch(portType)
					{
						case SchnittstellenTyp.RS232://Typecast, da sonst in Mono das unten stehende nicht funktionierte											
							return ((System.IO.Ports.SerialPort)myPort).IsOpen;
						default:
							return false;
					}	
				}
				catch(Exception)
				{
					// An exception while asking the port is reported as closed rather than passed
					// on. putValue and putValueNoAnswer then return false without sending
					// anything.
					return false;
				}
			}
		}
		
		public Schnittstelle(SchnittstellenTyp Typ, string Name, int Geschwindigkeit)
		{
			// A fixed number format with "." as decimal separator keeps the text protocol
			// independent of the system culture. 2.5 is sent as "2.5" and "12.5" is parsed as
			// 12.5, even where the culture would use a comma.
			numformat = new System.Globalization.NumberFormatInfo();
			numformat.NumberDecimalSeparator = ".";
			numformat.NumberGroupSeparator = ",";
			
			portType = Typ;
			// On Windows the name gets the \\.\ device prefix unless it is already present, e.g.
			// COM10 becomes \\.\COM10.
			if((Environment.OSVersion.ToString()).Contains("Windows"))
			{	
				if(!(Name.StartsWith("\\\\.\\")))
				{
					Name = "\\\\.\\" + Name;
				}
			}
			portName = Name;
			portSpeed = Geschwindigkeit;
			// Default read timeout of 4000 ms. Open applies it to the port and WaitForNotBusy
			// derives its limit from it.
			myReadTimeout = 4000;
			busy = false;
			disposed=false;
			io_lock = new object();
			// Every field Open uses is set above, so this call must stay last. If it throws, the
			// exception leaves the constructor and no instance is returned.
			Open();
		}
		
		public void Dispose()
		{
			// Waits for a running command, which may throw the busy error, then takes io_lock so
			// the port is not closed in the middle of an exchange. Close does exactly the same.
			WaitForNotBusy();
			lock(io_lock)
			{
				Dispose(true);
			}
		}
		
		public void Close()
		{
			WaitForNotBusy();
			lock(io_lock)
			{
				Dispose(true);
			}
		}
		
	    private void Dispose(bool disposing)
	    {	
	        // disposed is set only when a port object exists, and after that later calls do
	        // nothing. The port is closed only if it is still open.
	        if(!disposed)
	        {
	 			if(disposing == true)
				{
					if(myPort != null)
					{	
			            switch(portType)
			            {
			                case SchnittstellenTyp.RS232:												
								if(((SerialPort)myPort).IsOpen == true)
								{
			                   ((SerialPort)myPort).Close();
								}
			                    break;
			            }
			            disposed = true;	
					}
				}
	        }
	    }
				/// <summary>
		/// ClearInputBuffer löscht eventuelle eingehende Zeichen am Seriellen Port
		/// </summary>
		private void ClearInputBuffer()
		{
		    // Every error, including the NotImplementedException for CAN, is swallowed. This runs
		    // from catch blocks, where a second exception would replace the one being handled.
		    if (IsOpen)
		    {
		        try
		        {
		            switch (portType)
		            {
		                case SchnittstellenTyp.RS232:
		                    {
		                        ((SerialPort)myPort).DiscardInBuffer();
		                        break;
		                    }
		                case SchnittstellenTyp.CAN:
		                    {
		                        throw new NotImplementedException(portType.ToString());
		                    }
		            }
		        }
		        catch(Exception) { }
		        finally { }
		    }
		}
		
		/// <summary>
		/// putValue bearbeitet ein P-Kommando
		/// </summary>
		/// <returns>true wenn der Wert angenommen wurde</returns>
		/// Parameter, der zu schreibende Parameter
		/// Wert, der neue Wert, der in das Gerät geschrieben werden soll
		/// 
		public bool putValueNoAnswer(uint Parameter, double Wert)
		{
			// If the port is not open, false is returned without sending. A timeout or any other
			// error while waiting for OK/ERROR is caught, the input buffer is cleared of partial
			// replies, and false is returned. So false means either a rejection or a failed
			// exchange.
			lock(io_lock)
			{
				if (IsOpen)
				{	
				   
				    // busy is set inside io_lock and cleared in finally, so WaitForNotBusy sees it
				    // only while a command is on the wire.
				    busy = true;
				    try
				    {						
				        switch (portType)
				        {
				            case SchnittstellenTyp.RS232:
				            {
				                return putValueRS232NA(Parameter, Wert);
				            }
				            case SchnittstellenTyp.CAN:
				            {
				                throw new NotImplementedException(portType.ToString());
				            }
				        }
				    }
				    catch (Exception)
					{
						ClearInputBuffer();
					}
				    finally
				    {
				        busy = false;
				    }
				}
				return false;
			}
		}
		
		
		/// <summary>
		/// putValue bearbeitet ein P-Kommando
		/// </summary>
		/// <returns>true wenn der Wert angenommen wurde</returns>
		/// Parameter, der zu schreibende Parameter
		/// Wert, der neue Wert, der in das Gerät geschrieben werden soll
		/// 
		public bool putValue(uint Parameter, ref double Wert)
		{
			// Same flow as putValueNoAnswer, but a rejected value is read back into Wert, and the
			// CAN case falls through to false without throwing.
			lock(io_lock)
			{
				if (IsOpen)
				{	
				   
				    busy = true;
				    try
				    {						
				        switch (portType)
				        {
				            case SchnittstellenTyp.RS232:
				            {
				                return putValueRS232Quiet(Parameter, ref Wert);
				            }
				            case SchnittstellenTyp.CAN:
				            {
				                break;
				            }
				        }
				    }
				    catch (Exception) 
					{ 
						busy = false;
						ClearInputBuffer();
					}
				    finally
				    {
				        busy = false;
				    }
				}
				return false;
			}	
		}
		
		/// <summary>
		/// getValue bearbeitet ein G-Kommando
		/// </summary>
		/// <returns>die angefragten Daten</returns>
		/// Parameter, der zu lesende Parameter
		/// 
		public double getValue(uint Parameter)
		{	
			lock(io_lock)
			{
				// A failed read is passed on to the caller once the input buffer is cleared.
				double returnValue = 0;	//wird als return Wert verwendet			
				// There is no IsOpen check here. A closed or missing port makes getValueRS232Quiet
				// throw, and that exception reaches the caller. For CAN nothing is sent and 0 is
				// returned.
				busy  = true;
				try
				{
				    switch (portType)
				    {
				        case SchnittstellenTyp.RS232:
				        {
				            returnValue = getValueRS232Quiet(Parameter);
				            break;
				        }
				    }
				}
				catch
				{
				   busy = false;
				   ClearInputBuffer();
				   throw;
				}
				finally
				{
				    busy = false;
				}
				return returnValue;
			}
		}
		
		
		private bool putValueRS232NA(uint Parameter, double Wert)
		{	
				
			SerialPort port = (SerialPort)myPort;		
			bool retValue = false;
			// The command is "P", the parameter number, a space and the value in numformat, e.g.
			// Parameter 3 and Wert 2.5 give "P3 2.5\r".
			port.Write(string.Format(numformat, "P{0} {1}\r", Parameter, Wert));					
			bool ende = false;
			string leftString="";
			do
			{
				 // Lines other than OK or ERROR (checked case-insensitively) are skipped. Each
				 // ReadTo waits at most ReadTimeout, and a missing answer throws TimeoutException
				 // to the caller.
				 leftString = port.ReadTo("\r").Trim();
				 switch (leftString.ToUpper())
				 {
						case "OK":
							retValue = true;
							ende = true;
							break;
						
						case "ERROR":
							retValue = false;
							ende = true;
							break;
						
						default:
							ende=false;
							break;
				 }			
			} while(!(ende == true)); 
			return retValue;
		}

		
		private bool putValueRS232Quiet(uint Parameter, ref double Wert)
		{		
			SerialPort port = (SerialPort)myPort;		
			bool retValue = false;
			port.Write(string.Format(numformat, "P{0} {1}\r", Parameter, Wert));					
			bool ende = false;
			string leftString="";
			do
			{
				 leftString = port.ReadTo("\r").Trim();
				 switch (leftString.ToUpper())
				 {
						case "OK":
							retValue = true;
							ende = true;
							break;
						
						case "ERROR":
							retValue = false;
							ende = true;
							break;
						
						default:
							ende=false;
							break;
				 }							
			} while(!(ende == true)); 
			
			// On ERROR the device's current value is fetched with a G command and written back
			// into Wert, so the caller sees what the device kept. A failing read here throws into
			// putValue's catch, which returns false.
			if(retValue == false)
			{
				Wert = getValueRS232Quiet(Parameter);
			}
			
			return retValue;
		}
		
		private double getValueRS232Quiet(uint Parameter)
		{	
			SerialPort port = (SerialPort)myPort;
			double returnValue = 0.0;	
			// e.g. Parameter 30 sends "G30\r".
			port.Write("G" + Parameter + "\r");
			bool ende = false;
			string lString="";
			string retString = "";
			do
			{
				 // Empty lines are skipped and the first non-empty line ends the loop. A value is
				 // kept, while OK or ERROR leave retString empty.
				 lString = port.ReadTo("\r").Trim();
				 if(lString.Length > 0)
				 {
					 switch (lString.ToUpper())
					 {
						case "OK":
							ende = true;
							break;
						
						case "ERROR":
							ende = true;
							break;
						
						default:
							retString = lString;
							ende = true;
							break;
					 }	
				 }
			} while(!(ende == true)); 
			
			if(retString != "")
			{
				returnValue = Convert.ToDouble(retString, numformat);
			}
			else
			{
				throw new ApplicationException(String.Format(Mono.Unix.Catalog.GetString("Lesefehler. Kein Wert für Parameter {0}"),Parameter));
			}

			return returnValue;
		}
		
        /// <summary>
        /// portType ist der Typ der Schnittstelle => RS232 oder CAN-Bus
        /// </summary>
		private Schnittstelle.SchnittstellenTyp portType;
        /// <summary>
        /// portName ist der Name der Schnittstelle z.B. COM1 oder auch CAN
        /// </summary>
		private string portName;
        /// <summary>
        /// portSpeed ist die Geschwindigkeit der Schnittstelle mit der diese geöffnet werden soll
        /// </summary>
		private int portSpeed;
		/// <summary>
		/// Read timeout in milliseconds, as last accepted by the port; the default is 4000.
		/// </summary>
		private int myReadTimeout;
        /// <summary>
        /// myPort enthält den Zeiger auf die Schnittstelle, falls eine Verbindung aufgebaut ist, sonst null
        /// </summary>
		private object myPort = null;
        /// <summary>
        /// disposed ist notwendig für die Benutzung von Schnittstelle.Dispose();
        /// </summary>
		private bool disposed;
		/// <summary>
		/// True while a command holds io_lock and is talking to the port. Busy and WaitForNotBusy
		/// read it without the lock.
		/// </summary>
		private bool busy;
		/// <summary>
		/// Serializes putValue, putValueNoAnswer, getValue, Close and Dispose, so only one
		/// request/answer exchange uses the port at a time.
		/// </summary>
		private object io_lock;
		
		/// <summary>
		/// Decimal "." and group "," format, shared by value writing in the P commands and reply
		/// parsing in getValueRS232Quiet.
		/// </summary>
		private System.Globalization.NumberFormatInfo numformat;
	}
	
	/**************************************** parameter ******************************/
	public class parameter
	{
		/*BASIC Parameter Astatine 175B*/
		public const uint KOMMUNIKATIONSSCHEMA = 1;
		/// <summary>
		/// Each constant is a parameter number that fits the uint Parameter argument of putValue
		/// and getValue, e.g. ACTCURRENT (30) is read with "G30\r". LASERON shares the number 1
		/// with KOMMUNIKATIONSSCHEMA above.
		/// </summary>
		public const uint LASERON = 1;
		public const uint MODE = 2;
		public const uint NOMCURRENT = 3;
		public const uint BIASCURRENT = 4;
		public const uint PULSEDURATION = 5;
		public const uint PULSEPAUSE = 6;
		public const uint PULSEFREQUENCY = 7;
		public const uint LIMITCW = 8;
		public const uint LIMITPULSE = 9;
		public const uint ERROR = 10;
		public const uint ACTSETTINGS = 11;
		public const uint FREQORPP = 12;
		public const uint CODE = 13;
		public const uint FRAM = 14;
		public const uint VORPULSSTROM = 15;
		public const uint VORPULSDAUER = 16;
		public const uint SOFTSTART_STARTSTROM = 17;
		public const uint SOFTSTART_INKREMENT = 18;
		public const uint SOFTSTART = 19;
		
		public const uint ACTCURRENT = 30;
		public const uint ACTVOLTAGE = 31;
		public const uint ACTDCDC = 32;
		public const uint ACTDRAIN = 33;
		public const uint ACTLOSS = 34;
		public const uint ACTRULERTEMP = 35;
		public const uint ACTDCDCTEMP = 36;
		public const uint ACT12V = 37;
		public const uint ACTMINUS12V = 38;
		
		public const uint MINUTELASERON = 39;
		public const uint HOURLASERON = 40;
		public const uint MINUTEONTIME = 41;
		public const uint HOURONTIME = 42;
		public const uint IOINTERN1 = 43;
		public const uint IOINTERN2 = 44;
		public const uint IOINTERN3 = 45;
		public const uint IOINTERN4 = 46;
		
		public const uint ACTMEASURE = 47;
		
		public const uint SERIALNUMBER = 50;
		public const uint SOFTWAREVERSION = 51;
		public const uint FLASHVERSION = 52;
		public const uint CONFIGFILE = 53;
		public const uint OPERATINGMANUAL = 54;
		public const uint COMID = 55;		
		public const uint LCDORLED = 56;		
		public const uint INSTADDON = 57;  //ab Soft 1.9		
		public const uint BURSTANZAHL = 60;
		

		/*EXTENDED Parameter Astatine 175C*/
		public const uint CURRENTINTEXT = 100;
		public const uint SHUTTERENA = 101;
		public const uint TRIGGERMODE = 102;
		public const uint TRIGGERSLOPE = 103;
		public const uint PULSEDELAY = 104;
		public const uint FLOWPULSE = 105;
		public const uint FLOWTIME = 106;
		public const uint TIMEWATCHDOG = 107;
		public const uint LASEREXTON = 108;
		public const uint LASERSWITCHACT =109;
		public const uint GATING = 110;
		public const uint POCKELTIMESTART = 111;
		public const uint POCKELTIMEHOLD = 112;
		public const uint POCKELINVERT = 113;
		public const uint SERVICECOUNT = 114;
		public const uint GATING2 = 115;
		public const uint POCKELTIMESTART2 = 116;
		public const uint POCKELTIMEHOLD2 = 117;
		public const uint POCKELINVERT2 = 118;
		public const uint GATING3 = 119;
		public const uint POCKELTIMESTART3 = 120;
		public const uint POCKELTIMEHOLD3 = 121;
		public const uint POCKELINVERT3 = 122;

		public const uint DELAYFLANKE = 123;  //ab Soft 1.9
		
		public const uint ERRORSHUTTER = 130;
		public const uint ERRORWATCHDOG = 132;
		
		public const uint CANIDSEND = 150;
		public const uint CANIDRECEIVE = 151;
		public const uint CANIDBROADCAST = 152;
		public const uint CANSPEED = 153;
		public const uint SERIALSPEED = 154;
		
		/***************Parameter für Einstellungern Astatine 175D*********/
		public const uint MAXCURRENTCW = 200;
		public const uint MAXCURRENTPULSE = 201;
		public const uint MAXCURRENTBIAS = 202;
		public const uint MINPULSEDURATION = 203;        //in der Hardware als Promille Angabe
		public const uint MAXPULSEDURATION = 204;
		public const uint MINPAUSEDURATION = 205; 
		public const uint MAXPAUSEDURATION = 206;
		public const uint MINFREQUENCY = 207;
		public const uint MAXFREQUENCY = 208;
		public const uint LIMITPOWER = 209;
		public const uint MAXTEMPDCDC = 210;
		public const uint MAXTEMPRULER = 211;
		public const uint ERASEOPERATINGTIME = 212;
		public const uint SUPPORTEDMODES = 214;

		
		/***** Parameter für den Prozess bzw für BIST im FPGA ***********/
		public const uint BPACURRENT = 220;//BistProzessAnzeigeCURRENT
		public const uint BPALIMITCURRENT = 221;//BistProzessAnzeigeLIMITCURRENT
		public const uint OFFSETBPACURRENT = 222;//BistProzessOFFSETAnzeigeDALAMCURRENT
		
		public const uint GPBDCDCTEMP = 223;//GetProzessBist FLOAT *DCDCTEMP
		public const uint VPBRULERLOAD = 224; //VarProzesBist FLOAT *RULERLOAD
		public const uint GPBRULERTEMP = 225;  //GetProzessBist FLOAT *RULERTEMP
		public const uint APBRULERCURRENT = 226; //AenderProzessBist *RULERCURRENT
		public const uint VPBDCDCVOLTAGE = 227; //VariableProzessBist *DCDCVOLTAGE
		public const uint VPBUDRAIN = 228; //VariableProzessBist *UDRAIN
		public const uint APBRULERACTCURRENT = 229; //AenderProzessBist *RULERACTCURRENT	
		public const uint VPB12V = 230; //VariableProzessBist *12V
		public const uint VPBMINUS12V = 231; //VariableProzessBist *-12V
		public const uint OFFSETACTCURRENT = 232; //OffsetZurAnzeigeIst-Analogstrom		
		public const uint OFFSETPCT = 233; //OffsetZurPCTAnzeigeIst-Digitalstrom (Umrechnungsfaktor PCT zu Ampere)
		public const uint ERRORINT = 234; //ERRORINTERN bit 8 in RCC/GIS
		public const uint ERRORLIMITPOWER = 235; //ERRORLIMITPOWER bit 9 in RCC/GIS
		public const uint ERROROVERCURRENT = 236; //ERROROVERCURRENT bit 10 in RCC/GIS
		public const uint ERRORHELPVOLTAGE = 237; //ERRORHELPVOLTAGE bit 11 in RCC/GIS
		public const uint ERRORVICORTEMP = 238; //ERRORVICORTEMP bit 12 in RCC/GIS
		public const uint ERRORRULERTEMP = 239; //ERRORRULERTEMP bit 13 in RCC/GIS
		public const uint ERRORPFCFAIL = 240; //ERRORPFCFAIL bit 14 in RCC/GIS
		public const uint VPBINTERN1 = 241; //VariableProzessBist *Intern1
		public const uint VPBINTERN2 = 242; //VariableProzessBist *Intern2
		public const uint VPBINTERN3 = 243; //VariableProzessBist *Intern3
		public const uint VPBINTERN4 = 244; //VariableProzessBist *Intern4. 
		
		/******Parameter die vom Gerät noch nicht ausgewertet werden Hier werden statische Vlues eingelesen **/
		public const uint TRIMMSOLLCW = 250;
		public const uint TRIMMSOLLPULSE = 251;
		public const uint TRIMMINTCW = 252;
		public const uint TRIMMINTPULSE = 253;
		public const uint TRIMMJUMP = 254;
		
		public const uint TRIMMP = 255; //Diese Parameter in der Software aber nicht im Gerät vorhanden
		public const uint TRIMMI = 256;
		
		/// <summary>
    	/// R=erroecodes mit Zusatzinformation
    	/// </summary>
		public static string Fehler(uint Fehler, out string Infotext)
    	{
        	// Returns the short message and sets Infotext to the longer help text. Error 0 gives
        	// two empty strings, and errors 1 to 19 have fixed texts run through Catalog.GetString
        	// for translation. Any other number gets generic texts with the number filled in, e.g.
        	// 42 gives "Unbekannte Fehlernummer: 42" before translation.
        	string retVal = string.Empty;
        	Infotext = string.Empty;
        	switch (Fehler)
        	{
        	    case 0:
					retVal = string.Empty;
        	        Infotext = string.Empty;
        	        break;  
        	    case 1:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Softwarewatchdog");
        	        Infotext = Mono.Unix.Catalog.GetString("Bei aktivem Laser ist die Wartezeit Softwarewatchdog verstrichen ohne zwichenzeitliche Reaktion des Bedieners. Ist der Softwarewatchdog aktiviert, muss innerhalb der Wartezeit für den Softwarewatchdog die Abfrage \"g1\" erfolgen. Diese setzt den Zähler des Softwarewatchdogs zurück!");
        	        break;
        	    case 2:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> PFC Fehler");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 3:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Shutter Fehler");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Zustand des Shutters muss sich beim Ein- und Ausschalten des Lasers ändern! Überprüfen Sie den Shutter auf Gängigkeit. Falls der Shutter ordentlich reagiert, überprüfen Sie die Rücksignale zum Gerät. Diese müssen sich bei Betätigung des Shutters (Ein- oder Ausschalten des Lasers) ändern!");
        	        break;
        	    case 4:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Interner Fehler");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");	
        	        break;
        	    case 5:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Regler Temperatur zu hoch");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 6:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> DC/DC Temperatur zu hoch");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 7:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Fehler Spannung -12V");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 8:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Fehler Spannung +12V");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 9:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Überstrom");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Diodenstrom lag kurzzeitig über dem maximal erlaubten Diodenstrom. Dies kann der Fall sein, wenn der Grenzstrom zu nahe am eingestellten Diodenstrom liegt. Bei Überstromfehler wird eine schnelle Abschaltung des Stroms eingeleitet um einen Defekt der Dioden zu vermeiden. Bitte setzen Sie den Grenzstrom ca. 5% über den eingestellten Strom.");
        	        break;   
        	    case 10:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Grenzleistung");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 11:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Interlock 3");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Interlock 3 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 12:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Interlock 2_2");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Interlock 2_2 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 13:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Interlock 2_1");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Interlock 2_1 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 14:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Interlock 1_2");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Interlock 1_2 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 15:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Interlock 1_1");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Interlock 1_1 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 16:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Notaus extern 2");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Notaus extern 2 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 17:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Notaus extern 1");
        	        Infotext = Mono.Unix.Catalog.GetString("Der Notaus extern 1 muss potentialfrei geschlossen werden!");
        	        break;
        	    case 18:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Notaus intern 2");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    case 19:
        	        retVal = Mono.Unix.Catalog.GetString("ERROR -> Notaus intern 1");
        	        Infotext = Mono.Unix.Catalog.GetString("Ein interner Fehler ist aufgetreten. Bitte klären Sie den Fehler. Falls sich der Fehler nicht klären lässt, schalten Sie das Geräte für mindestens zwei Minuten aus und dann erneut wieder ein. Tritt der Fehler danach immer noch auf, wenden Sie sich an den Support!");
        	        break;
        	    default:
        	        retVal = string.Format(Mono.Unix.Catalog.GetString("Unbekannte Fehlernummer: {0}"), Fehler);
        	        Infotext = string.Format(Mono.Unix.Catalog.GetString("Bitte wenden Sie sich unter Angabe der Fehlernummer \"{0}\" an den Support."), Fehler);
        	        break;
        	}
        	return retVal;
    	}
	}
}
