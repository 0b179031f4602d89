/*
 * Runs a delayed background check on the executing assembly and on a second assembly found by
 * name, all through reflection, with type and member names rebuilt at runtime from XOR-encoded
 * byte arrays. Check starts a worker that sleeps, resolves the second assembly's path and then
 * runs CheckSignature on both files and CheckPk on the second assembly. If any check fails, the
 * worker marshals ShowTrialForm onto the UI through ServiceManager.SyncInvoke. When the shell
 * reports Visual Studio, another thread waits for that call's result and then calls
 * TerminateProcess, which falls back to TerminateProcessByProcess. The static flag checkIsRunning
 * is the only shared state and makes calls return early while a worker is pending.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Threading;
using Devart.Shell;

internal sealed class TrialChecks_3C049240687939428DCF0EE36792DC8C
{
    #region Fields

    /// <summary>
    /// Parameterless delegate type, so the lambda can be handed to ISynchronizeInvoke.Invoke, which
    /// accepts a Delegate rather than a lambda.
    /// </summary>
    private delegate void UiAction();

    /// <summary>
    /// Set by Check before the worker starts and cleared in the worker's finally block, so it stays
    /// true for the whole sleep and check period, including early returns.
    /// </summary>
    private static bool checkIsRunning;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Returns at once; all work runs on background threads, so none of them keeps the process
    /// alive when it exits.
    /// </summary>
    internal static void Check()
    {
        // A second call while a worker is pending returns without scheduling another check.
        if (checkIsRunning)
        {
            return;
        }
        checkIsRunning = true;
        new Thread(() =>
        {
            try
            {
                // Random.Next excludes its upper bound, so the delay is 300000 to 599999
                // milliseconds, about five to just under ten minutes.
                Thread.Sleep(new Random().Next(300000, 600000));
                string ownPath = Assembly.GetExecutingAssembly().Location;
                // A null or empty path, from a failed load or a null location, ends the worker
                // here without any check; the finally block still clears the flag.
                string protectedPath = GetSepcificAssemblyPath(GetProtectedAssemblyName(163, 7801739716942215824L, 98));
                if (string.IsNullOrEmpty(protectedPath))
                {
                    return;
                }
                // Short-circuit order: own signature first, then the second file's signature, then
                // its token; the first failure skips the rest and enters the failure branch.
                if (!CheckSignature(ownPath) || !CheckSignature(protectedPath) || !CheckPk(GetProtectedAssemblyName(163, 7801739716942215824L, 98)))
                {
                    // A manual-reset event stays signalled once Set is called, so the waiting
                    // thread is released even if it reaches WaitOne after Set.
                    EventWaitHandle waitHandle = new ManualResetEvent(false);
                    // Captured by both lambdas: written on the UI thread and read by the
                    // terminator thread only after WaitOne returns, so the Set/WaitOne pair orders
                    // the write before the read.
                    bool terminate = false;
                    // Invoke blocks the caller until the UI delegate finishes, so it is issued
                    // from its own thread rather than from this worker.
                    new Thread(() =>
                    {
                        ((ISynchronizeInvoke)ServiceManager.SyncInvoke).Invoke(new UiAction(() =>
                        {
                            // Set follows the form call, so the waiting thread is released only
                            // after ShowTrialForm has returned its result.
                            terminate = ShowTrialForm(GetProtectedAssemblyName(163, 7801739716942215824L, 98));
                            waitHandle.Set();
                        }), null);
                    }) { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();

                    // Only for the Visual Studio IDE type is the terminator thread started; other
                    // shell types only get the form call.
                    if (ServiceManager.Shell.IdeType == IdeType.VisualStudio)
                    {
                        new Thread(() =>
                        {
                            waitHandle.WaitOne();
                            // A true result leads straight to TerminateProcess; false adds a
                            // 600000 ms (ten minute) sleep first, so both outcomes end in the same
                            // call.
                            if (!terminate)
                            {
                                Thread.Sleep(600000);
                            }
                            TerminateProcess();
                        }) { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
                    }
                }
            }
            finally
            {
                // Runs on every exit path of the worker, including the early return and
                // exceptions, so a later Check call can schedule a new run.
                checkIsRunning = false;
            }
        }) { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
    }

    /// <summary>
    /// Uses the PropertyType of an encoded property of System.Type as the loader type, loads an
    /// assembly by encoded name, gets a type from it, takes a handle from a parameterless static
    /// method and passes it to a method taking (IntPtr, uint). A null at any step drops to
    /// TerminateProcessByProcess; exceptions from the reflection calls are not caught here.
    /// </summary>
    private static void TerminateProcess()
    {
        Type assemblyType = typeof(Type).GetProperty(GetAssemblyPropertyName(26, -207291817265099212L)).PropertyType;
        object interopAssembly = assemblyType.GetMethod(GetLoadMethodName(13, 7523292098073773920L), new Type[] { typeof(string) })
            .Invoke(null, new object[] { GetInteropAssemblyName(108, 7944819783589487562L, 144) });
        if (interopAssembly != null)
        {
            Type nativeMethodsType = assemblyType.GetMethod(GetTypeMethodName(99, 4029279011728726552L), new Type[] { typeof(string) })
                .Invoke(interopAssembly, new object[] { GetNativeMethodsTypeName(223, 3359739016691459895L, 9, 440416669) }) as Type;
            if (nativeMethodsType != null)
            {
                MethodInfo method = nativeMethodsType.GetMethod(GetCurrentProcessMethodName(201, -1192414573048725597L, 98));
                if (method != null)
                {
                    object processHandle = method.Invoke(null, null);
                    method = nativeMethodsType.GetMethod(GetTerminateProcessMethodName(127, 6378052950880896400L, 108), new Type[] { typeof(IntPtr), typeof(uint) });
                    if (method != null)
                    {
                        // The handle from the parameterless call is passed through as an object,
                        // with 0u as the second argument.
                        method.Invoke(null, new object[] { processHandle, 0u });
                        return;
                    }
                }
            }
        }
        // Reached only when the loaded assembly, the type or either method lookup came back null.
        TerminateProcessByProcess();
    }

    /// <summary>
    /// Reads the same encoded property from typeof(Uri) to get an object, calls a string-argument
    /// method on that object's runtime type to get a type by encoded name, then invokes a static
    /// parameterless method and a parameterless instance method on its result. There are no null
    /// checks, so a lookup returning null makes the next call throw NullReferenceException.
    /// </summary>
    private static void TerminateProcessByProcess()
    {
        object systemAssembly = typeof(Type).GetProperty(GetAssemblyPropertyName(26, -207291817265099212L)).GetValue(typeof(Uri), null);
        Type processType = (Type)systemAssembly.GetType().GetMethod(GetTypeMethodName(99, 4029279011728726552L), new Type[] { typeof(string) })
            .Invoke(systemAssembly, new object[] { GetProcessTypeName(88, -8123259047414353264L, 68) });
        object currentProcess = processType.GetMethod(GetCurrentProcessMethodName(201, -1192414573048725597L, 98)).Invoke(null, null);
        processType.GetMethod(GetKillMethodName(0, 8027695256339271520L)).Invoke(currentProcess, null);
    }

    /// <summary>
    /// Check passes file paths here. After the same loader route as TerminateProcess, it invokes a
    /// static method taking (string, bool, ref bool) with the path and true; the by-ref value is
    /// boxed into the argument array and not read back, so only the bool return counts. Any missing
    /// piece returns false, which Check treats as a failed check.
    /// </summary>
    private static bool CheckSignature(string assemblyName)
    {
        Type assemblyType = typeof(Type).GetProperty(GetAssemblyPropertyName(26, -207291817265099212L)).PropertyType;
        object interopAssembly = assemblyType.GetMethod(GetLoadMethodName(13, 7523292098073773920L), new Type[] { typeof(string) })
            .Invoke(null, new object[] { GetInteropAssemblyName(108, 7944819783589487562L, 144) });
        if (interopAssembly != null)
        {
            Type nativeMethodsType = assemblyType.GetMethod(GetTypeMethodName(99, 4029279011728726552L), new Type[] { typeof(string) })
                .Invoke(interopAssembly, new object[] { GetNativeMethodsTypeName(223, 3359739016691459895L, 9, 440416669) }) as Type;
            if (nativeMethodsType != null)
            {
                MethodInfo method = nativeMethodsType.GetMethod(GetVerifySignatureMethodName(223, 2774833997906847031L, 24, 438319489),
                    new Type[] { typeof(string), typeof(bool), typeof(bool).MakeByRefType() });
                if (method != null)
                {
                    bool wasVerified = false;
                    return (bool)method.Invoke(null, new object[] { assemblyName, true, wasVerified });
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Loads the assembly by name, calls one encoded parameterless method for a name object and
    /// another on that object for a byte array, then compares it with GetExpectedPublicKeyToken. A
    /// null or empty array, a length mismatch or any differing byte returns false; only a full
    /// match returns true. Load exceptions are not caught.
    /// </summary>
    private static bool CheckPk(string assemblyName)
    {
        Type assemblyType = typeof(Type).GetProperty(GetAssemblyPropertyName(26, -207291817265099212L)).PropertyType;
        object assembly = assemblyType.GetMethod(GetLoadMethodName(13, 7523292098073773920L), new Type[] { typeof(string) })
            .Invoke(null, new object[] { assemblyName });
        object fullName = assemblyType.GetMethod(GetNameMethodName(99, 4029279046088464920L), Type.EmptyTypes).Invoke(assembly, null);
        byte[] token = fullName.GetType().GetMethod(GetPublicKeyTokenMethodName(201, -1197764796562374749L, 98), Type.EmptyTypes)
            .Invoke(fullName, null) as byte[];
        if (token == null || token.Length == 0)
        {
            return false;
        }
        byte[] expectedToken = GetExpectedPublicKeyToken(49, 2382714462542337154L);
        // The expected array always has eight bytes, so a token of any other length fails here
        // before the loop runs.
        if (expectedToken.Length != token.Length)
        {
            return false;
        }
        for (int i = 0; i < expectedToken.Length; i++)
        {
            if (expectedToken[i] != token[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any exception from the lookup or load is swallowed and becomes string.Empty, as does a null
    /// assembly; the as-cast can also yield null, and Check treats null and empty alike.
    /// </summary>
    private static string GetSepcificAssemblyPath(string assemblyName)
    {
        try
        {
            Type assemblyType = typeof(Type).GetProperty(GetAssemblyPropertyName(26, -207291817265099212L)).PropertyType;
            object assembly = assemblyType.GetMethod(GetLoadMethodName(13, 7523292098073773920L), new Type[] { typeof(string) })
                .Invoke(null, new object[] { assemblyName });
            if (assembly != null)
            {
                return assemblyType.GetProperty(GetLocationPropertyName(26, -2013242964422324681L)).GetValue(assembly, null) as string;
            }
        }
        catch (Exception)
        {
        }
        return string.Empty;
    }

    /// <summary>
    /// Finds the form by structure rather than by name: a base type with a marker uint and a
    /// four-element object[] among its static non-public fields, its first subclass, and a static
    /// method with a Guid-based signature to show it. If any stage finds nothing the method returns
    /// true.
    /// </summary>
    private static bool ShowTrialForm(string assemblyFile)
    {
        Type assemblyType = typeof(Type).GetProperty(GetAssemblyPropertyName(26, -207291817265099212L)).PropertyType;
        object assembly = assemblyType.GetMethod(GetLoadMethodName(13, 7523292098073773920L), new Type[] { typeof(string) })
            .Invoke(null, new object[] { assemblyFile });
        Type[] types = assemblyType.GetMethod(GetTypesMethodName(26, -1650394231651987907L), Type.EmptyTypes).Invoke(assembly, null) as Type[];
        // The marker is 1235 + 4058173169 = 4058174404, below uint.MaxValue (4294967295), so the
        // unsigned addition does not wrap.
        int offset = 1235;
        uint baseValue = 4058173169u;
        uint marker = (uint)offset + baseValue;
        Type baseFormType = null;
        Type formType;
        foreach (Type type in types)
        {
            FieldInfo markerField = null;
            FieldInfo dataField = null;
            // Only static non-public fields are read, so GetValue(null) works without an instance;
            // the uint cast runs only after the field's type has matched.
            foreach (FieldInfo field in type.FindMembers(MemberTypes.Field, BindingFlags.Static | BindingFlags.NonPublic, null, null))
            {
                if (field.FieldType == typeof(uint) && (uint)field.GetValue(null) == marker)
                {
                    markerField = field;
                }
                if (field.FieldType == typeof(object[]))
                {
                    object[] values = field.GetValue(null) as object[];
                    // Any static object[] of exactly four elements qualifies; null arrays and
                    // other lengths do not.
                    if (values != null && values.Length == 4)
                    {
                        dataField = field;
                    }
                }
            }
            // Both fields must be found on the same type, and the first such type in GetTypes
            // order is used.
            if (dataField != null && markerField != null)
            {
                baseFormType = type;
                break;
            }
        }
        formType = null;
        if (baseFormType != null)
        {
            foreach (Type type in types)
            {
                // IsSubclassOf also accepts indirect derivation; the first derived type in array
                // order is taken.
                if (type.IsSubclassOf(baseFormType))
                {
                    formType = type;
                    break;
                }
            }
        }
        if (formType != null)
        {
            foreach (Type type in types)
            {
                foreach (MethodInfo method in type.FindMembers(MemberTypes.Method, BindingFlags.Static | BindingFlags.NonPublic, null, null))
                {
                    // Matches the first static non-public method in any type whose return type is
                    // Guid and whose first three parameters are Guid, string and Guid; the fourth
                    // parameter's type is not checked and receives the form instance.
                    if (method.ReturnParameter.ParameterType == typeof(Guid))
                    {
                        ParameterInfo[] parameters = method.GetParameters();
                        if (parameters != null && parameters.Length == 4 && parameters[0].ParameterType == typeof(Guid)
                            && parameters[1].ParameterType == typeof(string) && parameters[2].ParameterType == typeof(Guid))
                        {
                            // Activator.CreateInstance needs a parameterless constructor on
                            // formType. The result is true when the method returns a non-empty
                            // Guid and false for Guid.Empty.
                            return (Guid)method.Invoke(null, new object[] { Guid.Empty, string.Empty, Guid.Empty, Activator.CreateInstance(formType) }) != Guid.Empty;
                        }
                    }
                }
            }
        }
        // Reached when no base type, subclass or matching method was found; Check then terminates
        // without the ten minute wait.
        return true;
    }

    #endregion Methods

    #region Encoded Names

    /// <summary>
    /// Encoding.Unicode reads UTF-16 little-endian, two bytes per character; trailing '\0'
    /// characters produced by zero byte pairs are trimmed.
    /// </summary>
    private static string Decode(byte[] bytes)
    {
        return Encoding.Unicode.GetString(bytes).TrimEnd('\0');
    }

    /// <summary>
    /// Each encoded getter mixes fixed literals with bytes derived from its arguments: (key
    /// &gt;&gt; n) moves the byte n/8 positions above the low end of key down to the bottom, it is
    /// XORed with a constant, and &amp; 255 keeps the low eight bits. The output depends on the
    /// exact arguments, and every call site passes the same constants, here (163,
    /// 7801739716942215824L, 98).
    /// </summary>
    private static string GetProtectedAssemblyName(byte first, long key, byte second)
    {
        return Decode(new byte[]
        {
            (byte)((key >> 24 ^ 142L) & 255L), (byte)(second ^ 98), 111, (byte)((key >> 56 ^ 108L) & 255L),
            99, (byte)(first ^ 163), (byte)((key >> 48 ^ 48L) & 255L), (byte)((key ^ 144L) & 255L),
            109, (byte)((key >> 32 ^ 239L) & 255L), (byte)((key >> 8 ^ 223L) & 255L), (byte)((key >> 40 ^ 88L) & 255L),
            110, 0, (byte)((key >> 16 ^ 17L) & 255L), 0,
            101, 0, 114, 0, 115, 0, 113, 0, 108, 0
        });
    }

    /// <summary>
    /// Sixteen bytes decode to at most eight UTF-16 characters; zero pairs at the end would be
    /// trimmed by Decode.
    /// </summary>
    private static string GetAssemblyPropertyName(byte first, long key)
    {
        return Decode(new byte[]
        {
            65, (byte)((key >> 8 ^ 142L) & 255L), (byte)((key >> 16 ^ 98L) & 255L), (byte)(first ^ 26),
            (byte)((key >> 48 ^ 108L) & 255L), 0, 101, (byte)((key >> 32 ^ 48L) & 255L),
            (byte)((key >> 56 ^ 144L) & 255L), 0, (byte)((key >> 40 ^ 239L) & 255L), 0,
            (byte)((key ^ 88L) & 255L), (byte)((key >> 24 ^ 195L) & 255L), 121, 0
        });
    }

    /// <summary>
    /// Same byte layout and XOR constants as GetAssemblyPropertyName, differing only in the literal
    /// bytes.
    /// </summary>
    private static string GetTypesMethodName(byte first, long key)
    {
        return Decode(new byte[]
        {
            71, (byte)((key >> 8 ^ 142L) & 255L), (byte)((key >> 16 ^ 98L) & 255L), (byte)(first ^ 26),
            (byte)((key >> 48 ^ 108L) & 255L), 0, 84, (byte)((key >> 32 ^ 48L) & 255L),
            (byte)((key >> 56 ^ 144L) & 255L), 0, (byte)((key >> 40 ^ 239L) & 255L), 0,
            (byte)((key ^ 88L) & 255L), (byte)((key >> 24 ^ 195L) & 255L), 115, 0
        });
    }

    /// <summary>
    /// Also shares GetAssemblyPropertyName's layout; only the literal bytes differ.
    /// </summary>
    private static string GetLocationPropertyName(byte first, long key)
    {
        return Decode(new byte[]
        {
            76, (byte)((key >> 8 ^ 142L) & 255L), (byte)((key >> 16 ^ 98L) & 255L), (byte)(first ^ 26),
            (byte)((key >> 48 ^ 108L) & 255L), 0, 97, (byte)((key >> 32 ^ 48L) & 255L),
            (byte)((key >> 56 ^ 144L) & 255L), 0, (byte)((key >> 40 ^ 239L) & 255L), 0,
            (byte)((key ^ 88L) & 255L), (byte)((key >> 24 ^ 195L) & 255L), 110, 0
        });
    }

    /// <summary>
    /// (byte)(key ^ 96L) without &amp; 255 gives the same value as the masked form, because the
    /// byte cast already keeps only the low eight bits.
    /// </summary>
    private static string GetLoadMethodName(byte first, long key)
    {
        return Decode(new byte[]
        {
            (byte)((key >> 56 ^ 36L) & 255L), 0, 111, (byte)((key >> 40 ^ 26L) & 255L),
            (byte)(first ^ 108), 0, (byte)((key >> 8 ^ 163L) & 255L), (byte)((key >> 16 ^ 48L) & 255L),
            (byte)(key ^ 96L), (byte)(key >> 24 ^ 151L), (byte)(key >> 32 ^ 77L), (byte)(key >> 48 ^ 104L)
        });
    }

    /// <summary>
    /// Same layout and constants as GetLoadMethodName; only the literal third byte differs.
    /// </summary>
    private static string GetKillMethodName(byte first, long key)
    {
        return Decode(new byte[]
        {
            (byte)((key >> 56 ^ 36L) & 255L), 0, 105, (byte)((key >> 40 ^ 26L) & 255L),
            (byte)(first ^ 108), 0, (byte)((key >> 8 ^ 163L) & 255L), (byte)((key >> 16 ^ 48L) & 255L),
            (byte)(key ^ 96L), (byte)(key >> 24 ^ 151L), (byte)(key >> 32 ^ 77L), (byte)(key >> 48 ^ 104L)
        });
    }

    /// <summary>
    /// Key bytes fill the first sixteen positions; the remaining bytes are literals.
    /// </summary>
    private static string GetInteropAssemblyName(byte first, long key, byte second)
    {
        return Decode(new byte[]
        {
            (byte)((key ^ 142L) & 255L), 0, (byte)((key >> 32 ^ 26L) & 255L), (byte)(first ^ 108),
            (byte)((key >> 48 ^ 55L) & 255L), 0, 97, (byte)(second ^ 144),
            114, 0, (byte)((key >> 40 ^ 223L) & 255L), (byte)((key >> 16 ^ 88L) & 255L),
            (byte)((key >> 24 ^ 195L) & 255L), (byte)((key >> 56 ^ 110L) & 255L), 83, (byte)((key >> 8 ^ 227L) & 255L),
            104, 0, 101, 0, 108, 0, 108, 0, 46, 0,
            67, 0, 111, 0, 109, 0, 109, 0, 111, 0, 110, 0
        });
    }

    /// <summary>
    /// Shares its layout and constants with GetNameMethodName; callers pass different key values to
    /// the two.
    /// </summary>
    private static string GetTypeMethodName(byte first, long key)
    {
        return Decode(new byte[]
        {
            (byte)(first ^ 36), 0, (byte)((key >> 16 ^ 98L) & 255L), (byte)((key >> 8 ^ 26L) & 255L),
            (byte)((key ^ 108L) & 255L), (byte)((key >> 56 ^ 55L) & 255L), 84, 0,
            (byte)((key >> 32 ^ 144L) & 255L), (byte)((key >> 48 ^ 234L) & 255L), 112, (byte)((key >> 40 ^ 223L) & 255L),
            101, (byte)((key >> 24 ^ 195L) & 255L)
        });
    }

    /// <summary>
    /// Called only by CheckPk, with a key close to but not equal to the one given to
    /// GetTypeMethodName.
    /// </summary>
    private static string GetNameMethodName(byte first, long key)
    {
        return Decode(new byte[]
        {
            (byte)(first ^ 36), 0, (byte)((key >> 16 ^ 98L) & 255L), (byte)((key >> 8 ^ 26L) & 255L),
            (byte)((key ^ 108L) & 255L), (byte)((key >> 56 ^ 55L) & 255L), 78, 0,
            (byte)((key >> 32 ^ 144L) & 255L), (byte)((key >> 48 ^ 234L) & 255L), 109, (byte)((key >> 40 ^ 223L) & 255L),
            101, (byte)((key >> 24 ^ 195L) & 255L)
        });
    }

    /// <summary>
    /// The int third contributes four bytes through shifts of 24, 16, 8 and 0, alongside key bytes
    /// and the two byte arguments.
    /// </summary>
    private static string GetNativeMethodsTypeName(byte first, long key, byte second, int third)
    {
        return Decode(new byte[]
        {
            68, (byte)((third >> 24 ^ 26) & 255), (byte)(second ^ 108), (byte)((key ^ 55L) & 255L),
            (byte)((key >> 32 ^ 163L) & 255L), (byte)((key >> 40 ^ 48L) & 255L), 97, (byte)((key >> 16 ^ 234L) & 255L),
            (byte)((third ^ 239) & 255), (byte)(first ^ 223), 116, (byte)((key >> 24 ^ 195L) & 255L),
            (byte)((third >> 16 ^ 110) & 255), 0, (byte)((key >> 48 ^ 227L) & 255L), 0,
            (byte)((key >> 8 ^ 72L) & 255L), (byte)((third >> 8 ^ 57) & 255), (byte)((key >> 56 ^ 67L) & 255L), 0,
            109, 0, 111, 0, 110, 0, 46, 0, 85, 0, 110, 0, 115, 0, 97, 0, 102, 0, 101, 0,
            78, 0, 97, 0, 116, 0, 105, 0, 118, 0, 101, 0,
            77, 0, 101, 0, 116, 0, 104, 0, 111, 0, 100, 0, 115, 0
        });
    }

    /// <summary>
    /// Same layout and constants as GetNativeMethodsTypeName; only the literal bytes differ.
    /// </summary>
    private static string GetVerifySignatureMethodName(byte first, long key, byte second, int third)
    {
        return Decode(new byte[]
        {
            83, (byte)((third >> 24 ^ 26) & 255), (byte)(second ^ 108), (byte)((key ^ 55L) & 255L),
            (byte)((key >> 32 ^ 163L) & 255L), (byte)((key >> 40 ^ 48L) & 255L), 111, (byte)((key >> 16 ^ 234L) & 255L),
            (byte)((third ^ 239) & 255), (byte)(first ^ 223), 103, (byte)((key >> 24 ^ 195L) & 255L),
            (byte)((third >> 16 ^ 110) & 255), 0, (byte)((key >> 48 ^ 227L) & 255L), 0,
            (byte)((key >> 8 ^ 72L) & 255L), (byte)((third >> 8 ^ 57) & 255), (byte)((key >> 56 ^ 67L) & 255L), 0,
            83, 0, 105, 0, 103, 0, 110, 0, 97, 0, 116, 0, 117, 0, 114, 0, 101, 0,
            86, 0, 101, 0, 114, 0, 105, 0, 102, 0, 105, 0, 99, 0, 97, 0, 116, 0, 105, 0, 111, 0, 110, 0,
            69, 0, 120, 0
        });
    }

    /// <summary>
    /// Both byte arguments and key supply the first sixteen bytes; the rest are literals.
    /// </summary>
    private static string GetCurrentProcessMethodName(byte first, long key, byte second)
    {
        return Decode(new byte[]
        {
            (byte)(first ^ 142), (byte)(second ^ 98), (byte)((key >> 8 ^ 26L) & 255L), 0,
            (byte)((key >> 32 ^ 55L) & 255L), (byte)((key ^ 163L) & 255L), (byte)((key >> 48 ^ 48L) & 255L), 0,
            117, (byte)((key >> 56 ^ 239L) & 255L), 114, 0,
            (byte)((key >> 40 ^ 195L) & 255L), (byte)((key >> 16 ^ 110L) & 255L), (byte)((key >> 24 ^ 17L) & 255L), 0,
            110, 0, 116, 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0
        });
    }

    /// <summary>
    /// Same layout and constants as GetCurrentProcessMethodName, differing only in literals.
    /// </summary>
    private static string GetPublicKeyTokenMethodName(byte first, long key, byte second)
    {
        return Decode(new byte[]
        {
            (byte)(first ^ 142), (byte)(second ^ 98), (byte)((key >> 8 ^ 26L) & 255L), 0,
            (byte)((key >> 32 ^ 55L) & 255L), (byte)((key ^ 163L) & 255L), (byte)((key >> 48 ^ 48L) & 255L), 0,
            117, (byte)((key >> 56 ^ 239L) & 255L), 98, 0,
            (byte)((key >> 40 ^ 195L) & 255L), (byte)((key >> 16 ^ 110L) & 255L), (byte)((key >> 24 ^ 17L) & 255L), 0,
            99, 0, 75, 0, 101, 0, 121, 0, 84, 0, 111, 0, 107, 0, 101, 0, 110, 0
        });
    }

    /// <summary>
    /// Starts with a literal byte pair, then mixes both byte arguments and key bytes before the
    /// literal tail.
    /// </summary>
    private static string GetTerminateProcessMethodName(byte first, long key, byte second)
    {
        return Decode(new byte[]
        {
            84, 0, (byte)(first ^ 26), (byte)(second ^ 108),
            (byte)((key >> 8 ^ 55L) & 255L), 0, (byte)((key >> 32 ^ 48L) & 255L), (byte)((key ^ 144L) & 255L),
            (byte)((key >> 48 ^ 234L) & 255L), 0, 110, (byte)((key >> 56 ^ 88L) & 255L),
            97, 0, (byte)((key >> 40 ^ 17L) & 255L), (byte)((key >> 16 ^ 227L) & 255L),
            (byte)((key >> 24 ^ 170L) & 255L), 0,
            80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0
        });
    }

    /// <summary>
    /// Used only by TerminateProcessByProcess to name the type looked up from the object read off
    /// typeof(Uri).
    /// </summary>
    private static string GetProcessTypeName(byte first, long key, byte second)
    {
        return Decode(new byte[]
        {
            83, (byte)((key >> 40 ^ 98L) & 255L), (byte)((key >> 16 ^ 26L) & 255L), (byte)((key >> 24 ^ 108L) & 255L),
            (byte)((key >> 48 ^ 55L) & 255L), 0, (byte)(second ^ 48), (byte)((key ^ 144L) & 255L),
            (byte)((key >> 56 ^ 234L) & 255L), (byte)((key >> 32 ^ 239L) & 255L), (byte)((key >> 8 ^ 223L) & 255L), (byte)(first ^ 88),
            46, 0, 68, 0, 105, 0, 97, 0, 103, 0, 110, 0, 111, 0, 115, 0, 116, 0, 105, 0, 99, 0, 115, 0,
            46, 0, 80, 0, 114, 0, 111, 0, 99, 0, 101, 0, 115, 0, 115, 0
        });
    }

    /// <summary>
    /// Returns raw bytes, not a string: eight bytes, seven from key and one from first ^ 48, which
    /// CheckPk compares position by position with the loaded token.
    /// </summary>
    private static byte[] GetExpectedPublicKeyToken(byte first, long key)
    {
        return new byte[]
        {
            (byte)((key >> 32 ^ 36L) & 255L), (byte)((key >> 56 ^ 142L) & 255L), (byte)((key >> 48 ^ 98L) & 255L), (byte)((key >> 40 ^ 26L) & 255L),
            (byte)((key ^ 108L) & 255L), (byte)((key >> 24 ^ 55L) & 255L), (byte)((key >> 8 ^ 163L) & 255L), (byte)(first ^ 48)
        };
    }

    #endregion Encoded Names
}
