using System;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Devart.SytaTor.Integration
{
	internal sealed class TrialChecks
	{
		/// <summary>
		/// Stops a second check thread from starting while one is still pending. The finally block
		/// in the thread resets it, so a later Check call can run again.
		/// </summary>
		static bool checkIsRunning;

		/// <summary>
		/// The shift is applied before the XOR, because &gt;&gt; binds tighter than ^, and the
		/// result is cut to the low 8 bits. For example, key 0x1234, shift 8, mask 0 gives (0x12 ^
		/// 0) &amp; 255 = 18.
		/// </summary>
		private static byte KeyByte(long key, int shift, int mask)
		{
			return (byte)((key >> shift ^ mask) & 255);
		}

		/// <summary>
		/// The bytes are read as UTF-16 little-endian, two bytes per char, so every list must have
		/// an even length. Trailing NUL chars are trimmed, so zero padding at the end never shows
		/// up in the result.
		/// </summary>
		private static string Decode(List<byte> bytes)
		{
			return Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Each Decrypt method rebuilds a string from fixed bytes mixed with bytes taken from the
		/// key. Every literal, shift and mask must stay paired with the arguments at its call
		/// sites; changing either side changes the result.
		/// </summary>
		private static string DecryptTrialAssemblyName(byte first, long key, byte second)
		{
			return Decode(new List<byte>()
			{
				KeyByte(key, 24, 142), (byte)(second ^ 98), 111, KeyByte(key, 56, 108), 99, (byte)(first ^ 163), KeyByte(key, 48, 48), KeyByte(key, 0, 144),
				109, KeyByte(key, 32, 239), KeyByte(key, 8, 223), KeyByte(key, 40, 88), 110, 0, KeyByte(key, 16, 17), 0,
				101, 0, 114, 0, 115, 0, 113, 0, 108, 0
			});
		}

		private static string DecryptTypePropertyName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				65, KeyByte(key, 8, 142), KeyByte(key, 16, 98), (byte)(first ^ 26), KeyByte(key, 48, 108), 0, 101, KeyByte(key, 32, 48),
				KeyByte(key, 56, 144), 0, KeyByte(key, 40, 239), 0, KeyByte(key, 0, 88), KeyByte(key, 24, 195), 121, 0
			});
		}

		private static string DecryptTypesMethodName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				71, KeyByte(key, 8, 142), KeyByte(key, 16, 98), (byte)(first ^ 26), KeyByte(key, 48, 108), 0, 84, KeyByte(key, 32, 48),
				KeyByte(key, 56, 144), 0, KeyByte(key, 40, 239), 0, KeyByte(key, 0, 88), KeyByte(key, 24, 195), 115, 0
			});
		}

		private static string DecryptLocationPropertyName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				76, KeyByte(key, 8, 142), KeyByte(key, 16, 98), (byte)(first ^ 26), KeyByte(key, 48, 108), 0, 97, KeyByte(key, 32, 48),
				KeyByte(key, 56, 144), 0, KeyByte(key, 40, 239), 0, KeyByte(key, 0, 88), KeyByte(key, 24, 195), 110, 0
			});
		}

		private static string DecryptLoadMethodName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				KeyByte(key, 56, 36), 0, 111, KeyByte(key, 40, 26), (byte)(first ^ 108), 0, KeyByte(key, 8, 163), KeyByte(key, 16, 48),
				KeyByte(key, 0, 96), KeyByte(key, 24, 151), KeyByte(key, 32, 77), KeyByte(key, 48, 104)
			});
		}

		private static string DecryptFallbackMethodName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				KeyByte(key, 56, 36), 0, 105, KeyByte(key, 40, 26), (byte)(first ^ 108), 0, KeyByte(key, 8, 163), KeyByte(key, 16, 48),
				KeyByte(key, 0, 96), KeyByte(key, 24, 151), KeyByte(key, 32, 77), KeyByte(key, 48, 104)
			});
		}

		private static string DecryptCoreAssemblyName(byte first, long key, byte second)
		{
			return Decode(new List<byte>()
			{
				KeyByte(key, 0, 142), 0, KeyByte(key, 32, 26), (byte)(first ^ 108), KeyByte(key, 48, 55), 0, 97, (byte)(second ^ 144),
				114, 0, KeyByte(key, 40, 223), KeyByte(key, 16, 88), KeyByte(key, 24, 195), KeyByte(key, 56, 110), 83, KeyByte(key, 8, 227),
				104, 0, 101, 0, 108, 0, 108, 0, 46, 0, 67, 0, 111, 0, 109, 0, 109, 0, 111, 0, 110, 0
			});
		}

		private static string DecryptGetTypeMethodName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				(byte)(first ^ 36), 0, KeyByte(key, 16, 98), KeyByte(key, 8, 26), KeyByte(key, 0, 108), KeyByte(key, 56, 55), 84, 0,
				KeyByte(key, 32, 144), KeyByte(key, 48, 234), 112, KeyByte(key, 40, 223), 101, KeyByte(key, 24, 195)
			});
		}

		private static string DecryptIdentityMethodName(byte first, long key)
		{
			return Decode(new List<byte>()
			{
				(byte)(first ^ 36), 0, KeyByte(key, 16, 98), KeyByte(key, 8, 26), KeyByte(key, 0, 108), KeyByte(key, 56, 55), 78, 0,
				KeyByte(key, 32, 144), KeyByte(key, 48, 234), 109, KeyByte(key, 40, 223), 101, KeyByte(key, 24, 195)
			});
		}

		private static string DecryptNativeTypeName(byte first, long key, byte second, int mask)
		{
			return Decode(new List<byte>()
			{
				68, KeyByte(mask, 24, 26), (byte)(second ^ 108), KeyByte(key, 0, 55), KeyByte(key, 32, 163), KeyByte(key, 40, 48), 97, KeyByte(key, 16, 234),
				KeyByte(mask, 0, 239), (byte)(first ^ 223), 116, KeyByte(key, 24, 195), KeyByte(mask, 16, 110), 0, KeyByte(key, 48, 227), 0,
				KeyByte(key, 8, 72), KeyByte(mask, 8, 57), KeyByte(key, 56, 67), 0,
				109, 0, 111, 0, 110, 0, 46, 0, 85, 0, 110, 0, 115, 0, 97, 0, 102, 0, 101, 0, 78, 0, 97, 0, 116, 0, 105, 0, 118, 0, 101, 0,
				77, 0, 101, 0, 116, 0, 104, 0, 111, 0, 100, 0, 115, 0
			});
		}

		private static string DecryptSignatureMethodName(byte first, long key, byte second, int mask)
		{
			return Decode(new List<byte>()
			{
				83, KeyByte(mask, 24, 26), (byte)(second ^ 108), KeyByte(key, 0, 55), KeyByte(key, 32, 163), KeyByte(key, 40, 48), 111, KeyByte(key, 16, 234),
				KeyByte(mask, 0, 239), (byte)(first ^ 223), 103, KeyByte(key, 24, 195), KeyByte(mask, 16, 110), 0, KeyByte(key, 48, 227), 0,
				KeyByte(key, 8, 72), KeyByte(mask, 8, 57), KeyByte(key, 56, 67), 0,
				83, 0, 105, 0, 103, 0, 110, 0, 97, 0, 116, 0, 117, 0, 114, 0, 101, 0, 86, 0, 101, 0, 114, 0, 105, 0, 102, 0, 105, 0, 99, 0,
				97, 0, 116, 0, 105, 0, 111, 0, 110, 0, 69, 0, 120, 0
			});
		}

		private static string DecryptCurrentMethodName(byte first, long key, byte second)
		{
			return Decode(new List<byte>()
			{
				(byte)(first ^ 142), (byte)(second ^ 98), KeyByte(key, 8, 26), 0, KeyByte(key, 32, 55), KeyByte(key, 0, 163), KeyByte(key, 48, 48), 0,
				117, KeyByte(key, 56, 239), 114, 0, KeyByte(key, 40, 195), KeyByte(key, 16, 110), KeyByte(key, 24, 17), 0,
				110, 0, 116, 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0
			});
		}

		private static string DecryptKeyMethodName(byte first, long key, byte second)
		{
			return Decode(new List<byte>()
			{
				(byte)(first ^ 142), (byte)(second ^ 98), KeyByte(key, 8, 26), 0, KeyByte(key, 32, 55), KeyByte(key, 0, 163), KeyByte(key, 48, 48), 0,
				117, KeyByte(key, 56, 239), 98, 0, KeyByte(key, 40, 195), KeyByte(key, 16, 110), KeyByte(key, 24, 17), 0,
				99, 0, 75, 0, 101, 0, 121, 0, 84, 0, 111, 0, 107, 0, 101, 0, 110, 0
			});
		}

		private static string DecryptTerminateMethodName(byte first, long key, byte second)
		{
			return Decode(new List<byte>()
			{
				84, 0, (byte)(first ^ 26), (byte)(second ^ 108), KeyByte(key, 8, 55), 0, KeyByte(key, 32, 48), KeyByte(key, 0, 144),
				KeyByte(key, 48, 234), 0, 110, KeyByte(key, 56, 88), 97, 0, KeyByte(key, 40, 17), KeyByte(key, 16, 227),
				KeyByte(key, 24, 170), 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0
			});
		}

		private static string DecryptFallbackTypeName(byte first, long key, byte second)
		{
			return Decode(new List<byte>()
			{
				83, KeyByte(key, 40, 98), KeyByte(key, 16, 26), KeyByte(key, 24, 108), KeyByte(key, 48, 55), 0, (byte)(second ^ 48), KeyByte(key, 0, 144),
				KeyByte(key, 56, 234), KeyByte(key, 32, 239), KeyByte(key, 8, 223), (byte)(first ^ 88),
				46, 0, 68, 0, 105, 0, 97, 0, 103, 0, 110, 0, 111, 0, 115, 0, 116, 0, 105, 0, 99, 0, 115, 0,
				46, 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0
			});
		}

		/// <summary>
		/// The four arguments are ignored. The method only starts Check and always returns 0.
		/// </summary>
		private static uint CkeckInternal(uint a, uint b, uint c, uint d)
		{
			Check();
			return 0;
		}
		
		/// <summary>
		/// Returns at once, because the work runs on a background thread. That thread does not keep
		/// the process alive on exit.
		/// </summary>
		internal static void Check()
		{
			if (checkIsRunning)
				return;

			checkIsRunning = true;

			new Thread(() =>
			{
				try
				{
					// Waits a random time from 300000 ms up to, but not including, 600000 ms,
					// since the upper bound of Random.Next is exclusive.
					Thread.Sleep(new Random().Next(5 * 60 * 1000, 10 * 60 * 1000));
	
					string coreAssemblyFile = Assembly.GetExecutingAssembly().Location;
					string ui1AssemblyFile = GetSepcificAssemblyPath(DecryptTrialAssemblyName(163, 7801739716942215824L, 98));
					
					// When the assembly can't be resolved, GetSepcificAssemblyPath returns an
					// empty string and the check ends without doing anything.
					if (String.IsNullOrEmpty(ui1AssemblyFile))
						return;
					
					// The checks short-circuit: the first one that fails means the later ones
					// never run.
					if ((
					        !CheckSignature(coreAssemblyFile) ||
					        !CheckSignature(ui1AssemblyFile) ||
					        !CheckPk(DecryptTrialAssemblyName(163, 7801739716942215824L, 98)))
					   )
					{
						// The event is set only after ShowTrialForm has returned. The waiting
						// thread therefore reads terminate only after it has been written.
						EventWaitHandle waitHanle = new ManualResetEvent(false);
						bool terminate = false;

						new Thread(delegate()
						           {
						           	// Invoke is called from its own thread, so the checking thread
						           	// can reach its finally block without waiting for the form.
						           	Shell.ServiceManager.SyncInvoke.Invoke(
						           		(MethodInvoker)(() =>
						           		                {
						           		                	terminate = ShowTrialForm(DecryptTrialAssemblyName(163, 7801739716942215824L, 98));
						           		                	waitHanle.Set();
						           		                }),
						           		null
						           	);
						           }) { IsBackground = true, Priority = ThreadPriority.BelowNormal }.Start();

						// Termination is scheduled only for this IDE type. Other IDE types get the
						// form and nothing more.
						if (Shell.ServiceManager.Shell.IdeType == Shell.IdeType.SytaTorStudio)
							new Thread(() =>
							           {
							           	waitHanle.WaitOne();

							           	// When ShowTrialForm returns false, termination comes
							           	// after a further 600000 ms (10 minutes). Otherwise it
							           	// happens at once.
							           	if (!terminate)
							           		Thread.Sleep(10 * 60 * 1000);

							           	TerminateProcess();
							           }) { IsBackground = true, Priority = ThreadPriority.BelowNormal }.Start();
					}
				}
				finally
				{
					// Runs even when a step throws, so Check can start again later.
					checkIsRunning = false;
				}
			}) { IsBackground = true, Priority = ThreadPriority.BelowNormal }.Start();
		}

		/// <summary>
		/// Tries the reflected path first. If any lookup returns null (assembly, type or method),
		/// it falls back to TerminateProcessByProcess. Exceptions thrown by Invoke are not caught
		/// here.
		/// </summary>
		private static void TerminateProcess()
		{
			var assemblyType = typeof(Type).GetProperty(DecryptTypePropertyName(26, -207291817265099212L)).PropertyType;
			var getAssemblyMethod = assemblyType.GetMethod(DecryptLoadMethodName(13, 7523292098073773920L), new Type[] { typeof(string) });
			var assemblyInstance = getAssemblyMethod.Invoke(null, new object[] { DecryptCoreAssemblyName(108, 7944819783589487562L, 144) });

			if (assemblyInstance != null)
			{
				var getTypeMethod = assemblyType.GetMethod(DecryptGetTypeMethodName(99, 4029279011728726552L), new Type[] { typeof(string) });
				var type = getTypeMethod.Invoke(assemblyInstance, new object[] { DecryptNativeTypeName(223, 3359739016691459895L, 9, 440416669) }) as Type;

				if (type != null)
				{
					var getCurrentProcessId = type.GetMethod(DecryptCurrentMethodName(201, -1192414573048725597L, 98));

					if (getCurrentProcessId != null)
					{
						var processId = getCurrentProcessId.Invoke(null, null);
						var killProcessMethod = type.GetMethod(DecryptTerminateMethodName(127, 6378052950880896400L, 108), new Type[] { typeof(IntPtr), typeof(uint) });

						if (killProcessMethod != null)
						{
							// Passes 0u as the second argument. The return skips the fallback.
							killProcessMethod.Invoke(null, new object[] { processId, 0u });
							return;
						}
					}
				}
			}

			TerminateProcessByProcess();
		}

		/// <summary>
		/// No lookup result is checked for null here. A failed lookup throws instead of returning.
		/// </summary>
		private static void TerminateProcessByProcess()
		{
			var uriAssembly = typeof(Type).GetProperty(DecryptTypePropertyName(26, -207291817265099212L)).GetValue(typeof(Uri), null);
			var processType = (Type)uriAssembly.GetType().GetMethod(DecryptGetTypeMethodName(99, 4029279011728726552L), new[] { typeof(String) }).Invoke(uriAssembly, new object[] { DecryptFallbackTypeName(88, -8123259047414353264L, 68) });
			var getCurrentProcessMethod = processType.GetMethod(DecryptCurrentMethodName(201, -1192414573048725597L, 98));
			var processInstance = getCurrentProcessMethod.Invoke(null, null);
			var killProcessMethod = processType.GetMethod(DecryptFallbackMethodName(0, 8027695256339271520L));

			killProcessMethod.Invoke(processInstance, null);
		}

		/// <summary>
		/// If the reflected assembly, type or method can't be found, this returns false, so a
		/// failed lookup counts as a failed check. The third parameter is by-ref, but its value is
		/// never read back from the argument array.
		/// </summary>
		private static bool CheckSignature(string assemblyName)
		{
			var typeProperty = typeof(Type).GetProperty(DecryptTypePropertyName(26, -207291817265099212L));
			var assemblyInstance = typeProperty.PropertyType.GetMethod(DecryptLoadMethodName(13, 7523292098073773920L), new[] { typeof(String) }).Invoke(null, new object[] { DecryptCoreAssemblyName(108, 7944819783589487562L, 144) });

			if (assemblyInstance != null)
			{
				var getTypeMethod = typeProperty.PropertyType.GetMethod(DecryptGetTypeMethodName(99, 4029279011728726552L), new[] { typeof(String) });
				var type = getTypeMethod.Invoke(assemblyInstance, new object[] { DecryptNativeTypeName(223, 3359739016691459895L, 9, 440416669) }) as Type;

				if (type != null)
				{
					var checkMethod = type.GetMethod(
					                  	DecryptSignatureMethodName(223, 2774833997906847031L, 24, 438319489),
					                  	new[] { typeof(String), typeof(Boolean), typeof(Boolean).MakeByRefType() }
					                  );

					if (checkMethod != null)
						return
							(Boolean)checkMethod.Invoke(null, new object[] { assemblyName, true, false });
				}
			}

			return false;
		}

		/// <summary>
		/// Always yields exactly 8 bytes.
		/// </summary>
		private static byte[] DecryptExpectedBytes(byte first, long key)
		{
			return new List<byte>()
			{
				KeyByte(key, 32, 36), KeyByte(key, 56, 142), KeyByte(key, 48, 98), KeyByte(key, 40, 26), KeyByte(key, 0, 108), KeyByte(key, 24, 55), KeyByte(key, 8, 163), (byte)(first ^ 48)
			}.ToArray();
		}

		/// <summary>
		/// Returns true only if the returned bytes match the expected 8 bytes in length and at
		/// every position. Null, empty or different-length values give false.
		/// </summary>
		private static Boolean CheckPk(string assemblyName)
		{
			var typeProperty = typeof(Type).GetProperty(DecryptTypePropertyName(26, -207291817265099212L));
			var assemblyInstance = typeProperty.PropertyType.GetMethod(DecryptLoadMethodName(13, 7523292098073773920L), new[] { typeof(String) }).Invoke(null, new object[] { assemblyName });
			var moduleInstance = typeProperty.PropertyType.GetMethod(DecryptIdentityMethodName(99, 4029279046088464920L), Type.EmptyTypes).Invoke(assemblyInstance, null);
			var values = moduleInstance.GetType().GetMethod(DecryptKeyMethodName(201, -1197764796562374749L, 98), Type.EmptyTypes).Invoke(moduleInstance, null) as byte[];
			if (values == null || values.Length == 0)
				return false;

			byte[] expected = DecryptExpectedBytes(49, 2382714462542337154L);

			if (expected.Length != values.Length)
				return false;

			for (var i = 0; i < expected.Length; i++)
			{
				if (expected[i] != values[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Any exception is swallowed and becomes String.Empty, the same as a null load result.
		/// Location can also come back null; Check handles both through IsNullOrEmpty.
		/// </summary>
		private static string GetSepcificAssemblyPath(String assemblyName)
		{
			try
			{
				var typeProperty = typeof(Type).GetProperty(DecryptTypePropertyName(26, -207291817265099212L));
				var assemblyInstance = typeProperty.PropertyType.GetMethod(DecryptLoadMethodName(13, 7523292098073773920L), new[] { typeof(String) }).Invoke(null, new object[] { assemblyName });

				if (assemblyInstance != null)
					return typeProperty.PropertyType.GetProperty(DecryptLocationPropertyName(26, -2013242964422324681L))
								.GetValue(assemblyInstance, null) as String;
			}
			catch
			{
			}

			return String.Empty;
		}

		/// <summary>
		/// Returns true whenever no matching base type, subclass or method is found.
		/// </summary>
		private static bool ShowTrialForm(String assemblyFile)
		{
			var typeProperty = typeof(Type).GetProperty(DecryptTypePropertyName(26, -207291817265099212L));
			var assemblyInstance = typeProperty.PropertyType.GetMethod(DecryptLoadMethodName(13, 7523292098073773920L), new[] { typeof(String) }).Invoke(null, new object[] { assemblyFile });
			var types = typeProperty.PropertyType.GetMethod(DecryptTypesMethodName(26, -1650394231651987907L), Type.EmptyTypes).Invoke(assemblyInstance, null) as Type[];
			// 1235 + 4058173169 = 4058174404, which fits below UInt32.MaxValue of 4294967295.
			uint hashKey = 1235 + 4058173169;
			Type formType = null;

			// find baseform
			foreach (var type in types)
			{
				FieldInfo hashSumField = null;
				FieldInfo methodFuncField = null;

				foreach (FieldInfo f in type.FindMembers(MemberTypes.Field, BindingFlags.NonPublic | BindingFlags.Static, null, null))
				{
					// A type is chosen only if one of its fields meets this condition and another
					// meets the array condition below. The first type in array order that has both
					// wins.
					if (f.FieldType == typeof(UInt32) && (uint)f.GetValue(null) == hashKey)
						hashSumField = f;

					if (f.FieldType == typeof(object[]))
					{
						var methodsArray = f.GetValue(null) as Object[];
						// Only an array of exactly four elements marks the field.
						if (methodsArray != null && methodsArray.Length == 4)
							methodFuncField = f;
					}
				}

				if (methodFuncField != null && hashSumField != null)
				{
					formType = type;
					break;
				}
			}

			// Find pe
			Type peForm = null;
			if (formType != null)
			{
				foreach (var type in types)
				{
					// Takes the first subclass in array order.
					if (type.IsSubclassOf(formType))
					{
						peForm = type;
						break;
					}
				}
			}

			// Show form
			if (peForm != null)
			{
				foreach (var type in types)
				{
					foreach (MethodInfo f in type.FindMembers(MemberTypes.Method, BindingFlags.NonPublic | BindingFlags.Static, null, null))
					{
						// The method is matched by shape alone: it returns Guid and takes four
						// parameters, the first three being Guid, String and Guid. The type of the
						// fourth is not checked; it receives a new instance of peForm.
						if (f.ReturnParameter.ParameterType == typeof(Guid))
						{
							var parameters = f.GetParameters();
							if (parameters != null && parameters.Length == 4 &&
							    parameters[0].ParameterType == typeof(Guid) &&
							    parameters[1].ParameterType == typeof(String) &&
							    parameters[2].ParameterType == typeof(Guid)
							   )
							{
								// Any non-empty Guid counts as true. The first matching method
								// found is the only one invoked.
								return (Guid)f.Invoke(null, new object[] { Guid.Empty, String.Empty, Guid.Empty, Activator.CreateInstance(peForm) }) != Guid.Empty;
							}
						}
					}
				}
			}

			return true;
		}
	}
}
