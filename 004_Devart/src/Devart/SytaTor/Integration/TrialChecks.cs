using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Reflection;

namespace Devart.SytaTor.Integration
{
	internal sealed class TrialChecks
	{
		/// <summary>
		/// Guards against starting a second check thread while one is still sleeping or checking.
		/// The flag is a plain static bool with no lock, so two threads calling Check at the same
		/// instant can both pass the test.
		/// </summary>
		static bool checkIsRunning;

		private delegate void SyncCallback();

		private static string DecryptString6088B3A9(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 107, 0, 101, (byte)((p1 >> 24 ^ 26) & 0xFF), (byte)((p1 >> 56 ^ 108) & 0xFF), 0, (byte)((p1 >> 48 ^ 163) & 0xFF), 0, (byte)(p0 ^ 144), (byte)((p1 >> 40 ^ 234) & 0xFF), (byte)((p1 ^ 239) & 0xFF), 0, (byte)((p1 >> 16 ^ 88) & 0xFF), (byte)((p1 >> 8 ^ 195) & 0xFF), (byte)((p1 >> 32 ^ 110) & 0xFF), 0, 46, 0, 100, 0, 108, 0, 108, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringF91CD4DD(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 109, 0, 115, (byte)((p1 >> 24 ^ 26) & 0xFF), (byte)((p1 >> 56 ^ 108) & 0xFF), 0, (byte)((p1 >> 48 ^ 163) & 0xFF), 0, (byte)(p0 ^ 144), (byte)((p1 >> 40 ^ 234) & 0xFF), (byte)((p1 ^ 239) & 0xFF), 0, (byte)((p1 >> 16 ^ 88) & 0xFF), (byte)((p1 >> 8 ^ 195) & 0xFF), (byte)((p1 >> 32 ^ 110) & 0xFF), 0, 46, 0, 100, 0, 108, 0, 108, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringE0CDE459(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)(p0 ^ 142), (byte)(p2 ^ 98), (byte)((p1 >> 8 ^ 26) & 0xFF), 0, (byte)((p1 >> 32 ^ 55) & 0xFF), (byte)((p1 ^ 163) & 0xFF), (byte)((p1 >> 48 ^ 48) & 0xFF), 0, 117, (byte)((p1 >> 56 ^ 239) & 0xFF), 114, 0, (byte)((p1 >> 40 ^ 195) & 0xFF), (byte)((p1 >> 16 ^ 110) & 0xFF), (byte)((p1 >> 24 ^ 17) & 0xFF), 0, 110, 0, 116, 0, 80, 0,
		114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString82D517FD(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 84, 0, (byte)(p0 ^ 26), (byte)(p2 ^ 108), (byte)((p1 >> 8 ^ 55) & 0xFF), 0, (byte)((p1 >> 32 ^ 48) & 0xFF), (byte)((p1 ^ 144) & 0xFF), (byte)((p1 >> 48 ^ 234) & 0xFF), 0, 110, (byte)((p1 >> 56 ^ 88) & 0xFF), 97, 0, (byte)((p1 >> 40 ^ 17) & 0xFF), (byte)((p1 >> 16 ^ 227) & 0xFF), (byte)((p1 >> 24 ^ 170) & 0xFF), 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0,
		115, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringC6B42755(byte p0, long p1, byte p2, int p3)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 83, (byte)((p3 >> 24 ^ 26) & 0xFF), (byte)(p2 ^ 108), (byte)((p1 ^ 55) & 0xFF), (byte)((p1 >> 32 ^ 163) & 0xFF), (byte)((p1 >> 40 ^ 48) & 0xFF), 111, (byte)((p1 >> 16 ^ 234) & 0xFF), (byte)((p3 ^ 239) & 0xFF), (byte)(p0 ^ 223), 103, (byte)((p1 >> 24 ^ 195) & 0xFF), (byte)((p3 >> 16 ^ 110) & 0xFF), 0, (byte)((p1 >> 48 ^ 227) & 0xFF), 0, (byte)((p1 >> 8 ^ 72) & 0xFF), (byte)((p3 >> 8 ^ 57) & 0xFF), (byte)((p1 >> 56 ^ 67) & 0xFF), 0,
		83, 0, 105, 0, 103, 0, 110, 0, 97, 0, 116, 0, 117, 0, 114, 0, 101, 0, 86, 0, 101, 0, 114, 0, 105, 0, 102, 0, 105, 0, 99, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 69, 0, 120, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringE7CC7320(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)(p0 ^ 142), (byte)(p2 ^ 98), (byte)((p1 >> 8 ^ 26) & 0xFF), 0, (byte)((p1 >> 32 ^ 55) & 0xFF), (byte)((p1 ^ 163) & 0xFF), (byte)((p1 >> 48 ^ 48) & 0xFF), 0, 117, (byte)((p1 >> 56 ^ 239) & 0xFF), 98, 0, (byte)((p1 >> 40 ^ 195) & 0xFF), (byte)((p1 >> 16 ^ 110) & 0xFF), (byte)((p1 >> 24 ^ 17) & 0xFF), 0, 99, 0, 75, 0, 101, 0, 121, 0, 84, 0,
		111, 0, 107, 0, 101, 0, 110, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString01B6BED1(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)(p0 ^ 36), 0, (byte)((p1 >> 16 ^ 98) & 0xFF), (byte)((p1 >> 8 ^ 26) & 0xFF), (byte)((p1 ^ 108) & 0xFF), (byte)((p1 >> 56 ^ 55) & 0xFF), 78, 0, (byte)((p1 >> 32 ^ 144) & 0xFF), (byte)((p1 >> 48 ^ 234) & 0xFF), 109, (byte)((p1 >> 40 ^ 223) & 0xFF), 101, (byte)((p1 >> 24 ^ 195) & 0xFF),  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringCE23F3F6(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)((p1 >> 56 ^ 36) & 0xFF), 0, 111, (byte)((p1 >> 40 ^ 26) & 0xFF), (byte)(p0 ^ 108), 0, (byte)((p1 >> 8 ^ 163) & 0xFF), (byte)((p1 >> 16 ^ 48) & 0xFF), (byte)(p1 ^ 96), (byte)(p1 >> 24 ^ 151), (byte)(p1 >> 32 ^ 77), (byte)(p1 >> 48 ^ 104),  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringBDFFE5F2(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 71, (byte)((p1 >> 8 ^ 142) & 0xFF), (byte)((p1 >> 16 ^ 98) & 0xFF), (byte)(p0 ^ 26), (byte)((p1 >> 48 ^ 108) & 0xFF), 0, 84, (byte)((p1 >> 32 ^ 48) & 0xFF), (byte)((p1 >> 56 ^ 144) & 0xFF), 0, (byte)((p1 >> 40 ^ 239) & 0xFF), 0, (byte)((p1 ^ 88) & 0xFF), (byte)((p1 >> 24 ^ 195) & 0xFF), 115, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString7E38C658(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 65, (byte)((p1 >> 8 ^ 142) & 0xFF), (byte)((p1 >> 16 ^ 98) & 0xFF), (byte)(p0 ^ 26), (byte)((p1 >> 48 ^ 108) & 0xFF), 0, 101, (byte)((p1 >> 32 ^ 48) & 0xFF), (byte)((p1 >> 56 ^ 144) & 0xFF), 0, (byte)((p1 >> 40 ^ 239) & 0xFF), 0, (byte)((p1 ^ 88) & 0xFF), (byte)((p1 >> 24 ^ 195) & 0xFF), 121, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString2DE8988A(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 76, (byte)((p1 >> 8 ^ 142) & 0xFF), (byte)((p1 >> 16 ^ 98) & 0xFF), (byte)(p0 ^ 26), (byte)((p1 >> 48 ^ 108) & 0xFF), 0, 97, (byte)((p1 >> 32 ^ 48) & 0xFF), (byte)((p1 >> 56 ^ 144) & 0xFF), 0, (byte)((p1 >> 40 ^ 239) & 0xFF), 0, (byte)((p1 ^ 88) & 0xFF), (byte)((p1 >> 24 ^ 195) & 0xFF), 110, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString33DB9F71(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)((p1 ^ 142) & 0xFF), 0, (byte)((p1 >> 32 ^ 26) & 0xFF), (byte)(p0 ^ 108), (byte)((p1 >> 48 ^ 55) & 0xFF), 0, 97, (byte)(p2 ^ 144), 114, 0, (byte)((p1 >> 40 ^ 223) & 0xFF), (byte)((p1 >> 16 ^ 88) & 0xFF), (byte)((p1 >> 24 ^ 195) & 0xFF), (byte)((p1 >> 56 ^ 110) & 0xFF), 83, (byte)((p1 >> 8 ^ 227) & 0xFF), 104, 0,
		101, 0, 108, 0, 108, 0, 46, 0, 67, 0, 111, 0, 109, 0, 109, 0, 111, 0, 110, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptStringB27BD708(byte p0, long p1, byte p2, int p3)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 68, (byte)((p3 >> 24 ^ 26) & 0xFF), (byte)(p2 ^ 108), (byte)((p1 ^ 55) & 0xFF), (byte)((p1 >> 32 ^ 163) & 0xFF), (byte)((p1 >> 40 ^ 48) & 0xFF), 97, (byte)((p1 >> 16 ^ 234) & 0xFF), (byte)((p3 ^ 239) & 0xFF), (byte)(p0 ^ 223), 116, (byte)((p1 >> 24 ^ 195) & 0xFF), (byte)((p3 >> 16 ^ 110) & 0xFF), 0, (byte)((p1 >> 48 ^ 227) & 0xFF), 0, (byte)((p1 >> 8 ^ 72) & 0xFF), (byte)((p3 >> 8 ^ 57) & 0xFF), (byte)((p1 >> 56 ^ 67) & 0xFF), 0,
		109, 0, 111, 0, 110, 0, 46, 0, 85, 0, 110, 0, 115, 0, 97, 0, 102, 0, 101, 0, 78, 0, 97, 0, 116, 0, 105, 0, 118, 0, 101, 0, 77, 0, 101, 0, 116, 0, 104, 0, 111, 0, 100, 0, 115, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString54002C25(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 71, (byte)(p2 ^ 98), 101, (byte)(p0 ^ 108), (byte)((p1 >> 56 ^ 55) & 0xFF), (byte)((p1 ^ 163) & 0xFF), 77, (byte)((p1 >> 32 ^ 144) & 0xFF), (byte)((p1 >> 8 ^ 234) & 0xFF), (byte)((p1 >> 40 ^ 239) & 0xFF), 100, 0, (byte)((p1 >> 48 ^ 195) & 0xFF), 0, 108, (byte)((p1 >> 24 ^ 227) & 0xFF), (byte)((p1 >> 16 ^ 170) & 0xFF), 0,
		72, 0, 97, 0, 110, 0, 100, 0, 108, 0, 101, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString9E7EC5DD(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)(p0 ^ 36), 0, (byte)((p1 >> 16 ^ 98) & 0xFF), (byte)((p1 >> 8 ^ 26) & 0xFF), (byte)((p1 ^ 108) & 0xFF), (byte)((p1 >> 56 ^ 55) & 0xFF), 84, 0, (byte)((p1 >> 32 ^ 144) & 0xFF), (byte)((p1 >> 48 ^ 234) & 0xFF), 112, (byte)((p1 >> 40 ^ 223) & 0xFF), 101, (byte)((p1 >> 24 ^ 195) & 0xFF),  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString62ABF885(byte p0, long p1)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)((p1 >> 56 ^ 36) & 0xFF), 0, 105, (byte)((p1 >> 40 ^ 26) & 0xFF), (byte)(p0 ^ 108), 0, (byte)((p1 >> 8 ^ 163) & 0xFF), (byte)((p1 >> 16 ^ 48) & 0xFF), (byte)(p1 ^ 96), (byte)(p1 >> 24 ^ 151), (byte)(p1 >> 32 ^ 77), (byte)(p1 >> 48 ^ 104),  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString5AF5627D(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { 83, (byte)((p1 >> 40 ^ 98) & 0xFF), (byte)((p1 >> 16 ^ 26) & 0xFF), (byte)((p1 >> 24 ^ 108) & 0xFF), (byte)((p1 >> 48 ^ 55) & 0xFF), 0, (byte)(p2 ^ 48), (byte)((p1 ^ 144) & 0xFF), (byte)((p1 >> 56 ^ 234) & 0xFF), (byte)((p1 >> 32 ^ 239) & 0xFF), (byte)((p1 >> 8 ^ 223) & 0xFF), (byte)(p0 ^ 88), 46, 0, 68, 0, 105, 0, 97, 0, 103, 0, 110, 0, 111, 0, 115, 0, 116, 0, 105, 0, 99, 0,
		115, 0, 46, 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0,  }.ToArray()).TrimEnd(new char[1]);
		private static string DecryptString7C77222D(byte p0, long p1, byte p2)  => System.Text.Encoding.Unicode.GetString(new List<byte>() { (byte)((p1 >> 24 ^ 142) & 0xFF), (byte)(p2 ^ 98), 111, (byte)((p1 >> 56 ^ 108) & 0xFF), 99, (byte)(p0 ^ 163), (byte)((p1 >> 48 ^ 48) & 0xFF), (byte)((p1 ^ 144) & 0xFF), 109, (byte)((p1 >> 32 ^ 239) & 0xFF), (byte)((p1 >> 8 ^ 223) & 0xFF), (byte)((p1 >> 40 ^ 88) & 0xFF), 110, 0, (byte)((p1 >> 16 ^ 17) & 0xFF), 0, 101, 0, 114, 0, 115, 0, 113, 0, 108, 0,  }.ToArray()).TrimEnd(new char[1]);
		/// <summary>
		/// The four arguments are ignored. This only starts the background check and always returns
		/// 0.
		/// </summary>
		static uint CkeckInternal(uint a, uint b, uint c, uint d)
		{
			Check();

			return 0;
		}

		/// <summary>
		/// Returns at once and does the work on a below-normal, background thread, so the caller is
		/// never blocked and the thread does not keep the process alive.
		/// </summary>
		internal static void Check()
		{
			if (checkIsRunning)
				return;

			// The flag is set before the thread starts and cleared in the thread's finally block,
			// so a new check can only begin after the previous one has finished its sleep and
			// checks.
			checkIsRunning = true;
			new Thread(delegate ()
			{
				try
				{
					// A random wait of 300000 to 599999 ms (5 to 10 minutes) separates the check
					// from startup, so a failure does not show up at a fixed moment after load.
					Thread.Sleep(new Random().Next(300000, 600000));
					var hostVsixFileLocation = Assembly.GetExecutingAssembly().Location;
					var assemblyFileName = GetSepcificAssemblyPath(DecryptString7C77222D(163, 7801739716942215824L, 98));

					// If the companion assembly cannot be located, the check stops here and
					// nothing is reported.
					if (string.IsNullOrEmpty(assemblyFileName))
						return;

					// The conditions short-circuit. A failed signature check on the add-in skips
					// the other two checks.
					if (!CheckSignature(hostVsixFileLocation) || !CheckSignature(assemblyFileName) || !CheckPk(DecryptString7C77222D(163, 7801739716942215824L, 98)))
					{
						// The flag and wait handle carry the dialog result from the UI callback to
						// the termination thread. The handle is set only after terminate has been
						// written.
						EventWaitHandle waitHanle = new ManualResetEvent(false);
						bool terminate = false;

						new Thread(delegate ()
						{
							// The dialog is shown through the shell's synchronous invoke on its
							// own thread, so this checking thread does not wait for the user.
							Devart.Shell.ServiceManager.SyncInvoke.Invoke(new SyncCallback(delegate ()
							{
								terminate = ShowTrialForm(DecryptString7C77222D(163, 7801739716942215824L, 98));
								waitHanle.Set();
							}), null);
						})
						{ Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();

						// The host is ended only in Visual Studio. In other IDE types the dialog
						// is the only effect.
						if (Devart.Shell.ServiceManager.Shell.IdeType == Devart.Shell.IdeType.Visual_Studio)
						{
							new Thread(delegate ()
							{
								// Waits with no timeout. If the UI callback never runs, this
								// thread waits until the process exits.
								waitHanle.WaitOne();

								// When ShowTrialForm returns false, the process is ended after a
								// further 600000 ms (10 minutes). Otherwise it is ended as soon as
								// the dialog returns.
								if (!terminate)
									Thread.Sleep(600000);

								TerminateProcess();
							})
							{ Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
						}
					}
				}
				finally { checkIsRunning = false; }
			})
			{ Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
		}

		/// <summary>
		/// Every member is resolved by name through reflection. Each lookup can return null, and
		/// any null falls through to TerminateProcessByProcess.
		/// </summary>
		static void TerminateProcess()
		{
			Type objType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
			object assembly = objType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { DecryptString33DB9F71(108, 7944819783589487562L, 144) });
			if (assembly != null)
			{
				Type typeProcess = objType.GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552L), new Type[] { typeof(string) }).Invoke(assembly, new object[] { DecryptStringB27BD708(223, 3359739016691459895L, 9, 440416669) }) as Type;
				if (typeProcess != null)
				{
					MethodInfo methodInfo = typeProcess.GetMethod(DecryptStringE0CDE459(201, -1192414573048725597L, 98));
					if (methodInfo != null)
					{
						object currentProcess = methodInfo.Invoke(null, null);
						methodInfo = typeProcess.GetMethod(DecryptString82D517FD(127, 6378052950880896400L, 108), new Type[] { typeof(IntPtr), typeof(uint) });
						if (methodInfo != null)
						{
							// The handle returned by the first call is passed on with an exit code
							// of 0.
							methodInfo.Invoke(null, new object[] { currentProcess, 0u });
							return;
						}
					}
				}
			}

			TerminateProcessByProcess();
		}

		/// <summary>
		/// This fallback does no null checks. A failed lookup throws on the calling thread, and
		/// that exception is not caught there.
		/// </summary>
		static void TerminateProcessByProcess()
		{
			var uriType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).GetValue(typeof(Uri), null);
			var processType = (Type)uriType.GetType().GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552L), new Type[] { typeof(string) }).Invoke(uriType, new object[] { DecryptString5AF5627D(88, -8123259047414353264L, 68) });
			var currentProcess = processType.GetMethod(DecryptStringE0CDE459(201, -1192414573048725597L, 98)).Invoke(null, null);
			processType.GetMethod(DecryptString62ABF885(0, 8027695256339271520L)).Invoke(currentProcess, null);
		}

		/// <summary>
		/// Returns false when the helper type or method cannot be found, so a missing helper counts
		/// as a failed signature.
		/// </summary>
		static bool CheckSignature(string assemblyName)
		{
			Type objType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
			object assembly = objType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { DecryptString33DB9F71(108, 7944819783589487562L, 144) });
			if (assembly != null)
			{
				Type typeNativeMethods = objType.GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552L), new Type[] { typeof(string) }).Invoke(assembly, new object[] { DecryptStringB27BD708(223, 3359739016691459895L, 9, 440416669) }) as Type;
				if (typeNativeMethods != null)
				{
					MethodInfo methodInfo = typeNativeMethods.GetMethod(DecryptStringC6B42755(223, 2774833997906847031L, 24, 438319489), new Type[] { typeof(string), typeof(bool), typeof(bool).MakeByRefType() });
					if (methodInfo != null)
					{
						// The by-ref argument is passed inside the object array. Whatever the
						// callee writes back is not read here.
						bool flag = false;
						return (bool)methodInfo.Invoke(null, new object[] { assemblyName, true, flag });
					}
				}
			}

			return false;
		}

		static byte[] DecryptBytes09AF7300EEC23701(byte p0, long p1)  => new List<byte>() { (byte)((p1 >> 32 ^ 36) & 0xFF), (byte)((p1 >> 56 ^ 142) & 0xFF), (byte)((p1 >> 48 ^ 98) & 0xFF), (byte)((p1 >> 40 ^ 26) & 0xFF), (byte)((p1 ^ 108) & 0xFF), (byte)((p1 >> 24 ^ 55) & 0xFF), (byte)((p1 >> 8 ^ 163) & 0xFF), (byte)(p0 ^ 48) }.ToArray();

		/// <summary>
		/// Compares the assembly's key token byte by byte with an embedded 8-byte value. A null or
		/// empty token, or a token of a different length, fails the check.
		/// </summary>
		static bool CheckPk(string assemblyName)
		{
			Type objType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
			object assembly = objType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyName });
			object assemblyName2 = objType.GetMethod(DecryptString01B6BED1(99, 4029279046088464920L), new Type[0]).Invoke(assembly, null);
			var assemblyNameBits = assemblyName2.GetType().GetMethod(DecryptStringE7CC7320(201, -1197764796562374749L, 98), new Type[0]).Invoke(assemblyName2, null) as byte[];
			if (assemblyNameBits == null || assemblyNameBits.Length == 0)
				return false;

			// The expected token is rebuilt at call time from the two arguments, so it never
			// appears as a literal array.
			var tBits = DecryptBytes09AF7300EEC23701(49, 2382714462542337154L);
			if (tBits.Length != assemblyNameBits.Length)
				return false;

			for (int i = 0; i < tBits.Length; i++)
				if (tBits[i] != assemblyNameBits[i]) return false;

			return true;
		}

		/// <summary>
		/// Catches every exception and returns string.Empty, and it also returns string.Empty when
		/// the assembly is not found. The caller treats both as "skip the check".
		/// </summary>
		static string GetSepcificAssemblyPath(string assemblyName)
		{
			try
			{
				Type objType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
				object assembly = objType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyName });
				if (assembly != null)
				{
					return objType.GetProperty(DecryptString2DE8988A(26, -2013242964422324681L)).GetValue(assembly, null) as string;
				}
			}
			catch (Exception)
			{
			}

			return string.Empty;
		}

		/// <summary>
		/// Searches the companion assembly for types by shape rather than by name. It returns the
		/// Guid result of the found method compared against Guid.Empty, and returns true when any
		/// step finds nothing.
		/// </summary>
		static bool ShowTrialForm(string assemblyFile)
		{
			Type objType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
			object assembly = objType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyFile });

			Type[] types;
			types = objType.GetMethod(DecryptStringBDFFE5F2(26, -1650394231651987907L), new Type[0]).Invoke(assembly, null) as Type[];

			uint secretKey = 1235u;
			// The cookie to find is 1235 + 4058173169 = 4058174404. This still fits in uint, so
			// the addition does not wrap.
			var packageCookieToFind = secretKey + 4058173169u;
			Type frameworkPackageType = null;
			foreach (var t in types)
			{
				FieldInfo packageCookieField = null;
				FieldInfo loadInfoField = null;
				// A type qualifies only if it has a private static uint field equal to the cookie
				// and a private static object[] field holding exactly 4 elements.
				foreach (FieldInfo f in t.FindMembers(MemberTypes.Field, BindingFlags.NonPublic | BindingFlags.Static, null, null))
				{
					// Reads every static field of the type. Static initialisers in the companion
					// assembly run as a side effect.
					if (f.FieldType == typeof(uint) && (uint)f.GetValue(null) == packageCookieToFind)
					{
						packageCookieField = f;
					}

					if (f.FieldType == typeof(object[]))
					{
						var arr = f.GetValue(null) as object[];
						if (arr != null && arr.Length == 4)
						{
							loadInfoField = f;
						}
					}
				}

				if (loadInfoField != null && packageCookieField != null)
				{
					frameworkPackageType = t;
					break;
				}
			}

			Type aboutInfoType = null;
			if (frameworkPackageType != null)
			{
				foreach (var t in types)
				{
					// Takes the first type that derives from the matched type. The order depends
					// on the assembly's type list.
					if (t.IsSubclassOf(frameworkPackageType))
					{
						aboutInfoType = t;
						break;
					}
				}
			}

			if (aboutInfoType != null)
			{
				foreach (var t in types)
				{
					foreach (MethodInfo m in t.FindMembers(MemberTypes.Method, BindingFlags.NonPublic | BindingFlags.Static, null, null))
					{
						if (m.ReturnParameter.ParameterType == typeof(Guid))
						{
							var ps = m.GetParameters();
							// A matching method returns Guid and takes four parameters: Guid,
							// string, Guid and one more. The fourth receives a new instance of the
							// derived type. The first such method found in any type is invoked.
							if (ps != null && ps.Length == 4 && ps[0].ParameterType == typeof(Guid) && ps[1].ParameterType == typeof(string) && ps[2].ParameterType == typeof(Guid))
							{
								// Activator.CreateInstance needs a public parameterless
								// constructor and throws if there is none. That exception is not
								// caught in this call chain.
								return ((Guid)m.Invoke(null, new object[] { Guid.Empty, string.Empty, Guid.Empty, Activator.CreateInstance(aboutInfoType) })) != Guid.Empty;
							}
						}
					}
				}
			}

			return true;
		}
	}
}
