/*
 * Runs a delayed licence check on a background thread. After a random wait of five to ten minutes,
 * it finds a controls assembly and verifies the strong-name signatures of that assembly and of the
 * executing one. It also compares the controls assembly's public key with bytes built in code. If
 * any of these checks fails, one thread asks the shell's synchronized invoker to show a trial
 * form. Under the VS IDE type, a second thread waits for the form's result and then ends the
 * process: at once when the form returned true, or after ten more minutes otherwise. A static flag
 * allows only one pending check at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Devart.Shell;

internal sealed class TrialChecks_EAF7B6F0EE735D4F97D96704318F5623
{
    /// <summary>
    /// Set before the worker thread starts and cleared in its finally block. While it is set,
    /// further calls to Check return without doing anything.
    /// </summary>
    private static bool checkIsRunning;
    /// <summary>
    /// Parameterless delegate used to hand the trial-form callback to SyncInvoke.Invoke.
    /// </summary>
    private delegate void D();

    /// <summary>
    /// Starts Check and always returns 0. None of the four arguments is read.
    /// </summary>
    private static uint CkeckInternal(uint a, uint b, uint c, uint d)
    {
        Check();
        return 0;
    }

    /// <summary>
    /// Starts a low-priority background thread, so the caller is never blocked and the thread does
    /// not keep the process alive at shutdown.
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
                // The upper bound of Random.Next is exclusive, so the wait is 300000 to 599999
                // milliseconds.
                Thread.Sleep(new Random().Next((int)TimeSpan.FromMinutes(5).TotalMilliseconds, (int)TimeSpan.FromMinutes(10).TotalMilliseconds));

                var executedAssembly = System.Reflection.Assembly.GetExecutingAssembly().Location;

                var controls_Assembly = GetSepcificAssemblyPath("Devart.Shell.Controls.r11");
                // An empty path means the assembly was not found. The check then ends with no
                // action, and the finally block still clears the flag.
                if (string.IsNullOrEmpty(controls_Assembly))
                {
                    return;
                }

                // The three checks are joined with ||, so evaluation stops at the first one that
                // fails.
                if (!CheckSignature(executedAssembly) || !CheckSignature(controls_Assembly) || !CheckPk("Devart.Shell.Controls.r11"))
                {
                    // The event lets the terminating thread wait until the form has written its
                    // result into terminate. Both lambdas capture these two locals, and the result
                    // is written before Set is called.
                    var waitHanle = new ManualResetEvent(false);
                    var terminate = false;
                    new Thread(() =>
                    {
                        // Runs the form through the shell's synchronized invoker rather than on
                        // this worker thread.
                        Devart.Shell.ServiceManager.SyncInvoke.Invoke(new D(() =>
                        {
                            terminate = ShowTrialForm("Devart.Shell.Controls.r11");
                            waitHanle.Set();
                        }), null);
                    })
                    { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
                    // Only the VS IDE type gets the terminating thread. Under other IDE types the
                    // form is shown and nothing else follows.
                    if (Devart.Shell.ServiceManager.Shell.IdeType == Devart.Shell.IdeType.VS)
                        new Thread(() =>
                        {
                            waitHanle.WaitOne();
                            if (!terminate)
                                Thread.Sleep((int)TimeSpan.FromMinutes(10).TotalMilliseconds);
                            TerminateProcess();
                        })
                        { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
                }
            }
            finally
            {
                // Runs on every exit from the worker, including the early return and exceptions.
                // The threads started above are not awaited, so they may still be running after
                // the flag is cleared.
                checkIsRunning = false;
            }
        })
        { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
    }

    /// <summary>
    /// Looks up a process type by reflection and calls its TerminateProcess method on the current
    /// process with exit code 0. The null branches lead to TerminateProcessByProcess.
    /// </summary>
    private static void TerminateProcess()
    {
        const string advapi = "ad" + "va" + "pi" + "3" + "2";
        Type tp = typeof(Type).GetProperty("Assem" + "blyQua" + "li" + "fiedName").PropertyType;
        Object asm = tp.GetMethod("Ge" + "tTyp" + "e", new Type[] { typeof(string) }).Invoke(null, new object[] { advapi + ".d" + "ll" });
        if (asm != null)
        {
            Type services = tp.GetMethod("Ge" + "tType", new Type[] { typeof(string) }).Invoke(asm, new object[] { "Sys" + "te" + "m.Di" + "agn" + "ost" + "ics.Pr" + "oce" + "sses" + "." + "Pr" + "o" + "ce" + "ss" }) as Type;
            if (services != null)
            {
                var methodInfo = services.GetMethod("Get" + "C" + "ur" + "rentP" + "roc" + "ess");
                if (methodInfo != null)
                {
                    var current = methodInfo.Invoke(null, null);
                    methodInfo = services.GetMethod("Te" + "r" + "minate" + "Pro" + "cess", new Type[] { typeof(IntPtr), typeof(uint) });
                    if (methodInfo != null)
                    {
                        methodInfo.Invoke(null, new Object[] { current, (uint)0 });
                        return;
                    }
                }
            }
        }
        TerminateProcessByProcess();
    }

    /// <summary>
    /// Called only from TerminateProcess. It looks up Process by reflection and calls Kill on the
    /// current process, with no null checks on any lookup.
    /// </summary>
    private static void TerminateProcessByProcess()
    {
        var vsignalClassInstance = typeof(Type).GetProperty("Assembl" + "yQuali" + "fi" + "edN" + "ame").GetValue(typeof(Uri), null);
        Type process = (Type)vsignalClassInstance.GetType().GetMethod("Get" + "T" + "y" + "p" + "e", new Type[] { typeof(string) }).Invoke(vsignalClassInstance, new Object[] { "System." + "Diagnostics." + "Process" });
        var mycur = process.GetMethod("Ge" + "tC" + "ur" + "rent" + "Pr" + "oc" + "ess").Invoke(null, null);
        process.GetMethod("Kil" + "l").Invoke(mycur, null);
    }

    /// <summary>
    /// Looks for a VerifySignature method taking a path, a force flag and a by-ref bool, and calls
    /// it with force set to true. Returns that call's result, or false when any lookup finds
    /// nothing. The by-ref output is written into the argument array, not into hashCheck, and it is
    /// never read.
    /// </summary>
    private static bool CheckSignature(string assemblyName)
    {
        Type tp = typeof(Type).GetProperty("Asse" + "mblyQuali" + "fie" + "dName").PropertyType;
        Object asm = tp.GetMethod("G" + "etType", new Type[] { typeof(string) }).Invoke(null, new object[] { "ms" + "co" + "ree" + "." + "dl" + "l" });
        if (asm != null)
        {
            Type services = tp.GetMethod("G" + "etTyp" + "e", new Type[] { typeof(string) }).Invoke(asm, new object[] { "St" + "ro" + "ng" + "Name" + "Int" + "e" + "r" + "n" + "al" }) as Type;
            if (services != null)
            {
                var methodInfo = services.GetMethod("Ver" + "i" + "fy" + "Sig" + "nat" + "ure",
                    new Type[] { typeof(string), typeof(bool), typeof(bool).MakeByRefType() });
                if (methodInfo != null)
                {
                    Boolean hashCheck = false;
                    return (Boolean)methodInfo.Invoke(null, new object[] { assemblyName, true, hashCheck });
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Builds eight bytes: seven from chosen bytes of p1 and one from p0, each XORed with its own
    /// constant. Bits 16 to 23 of p1 are not used in any byte.
    /// </summary>
    private static byte[] DecryptBytes(byte p0, Int64 p1)
    {
        return new List<byte>
        {
            (byte)((p1 >> 32 ^ 36) & 0xff),
            (byte)((p1 >> 56 ^ 142) & 0xff),
            (byte)((p1 >> 48 ^ 98) & 0xff),
            (byte)((p1 >> 40 ^ 26) & 0xff),
            (byte)((p1 ^ 108) & 0xff),
            (byte)((p1 >> 24 ^ 55) & 0xff),
            (byte)((p1 >> 8 ^ 163) & 0xff),
            Convert.ToByte(p0 ^ 48),
        }.ToArray();
    }

    /// <summary>
    /// Accepts the key only if it has the same length as DecryptBytes' result and matches it byte
    /// by byte. A null or empty key is rejected before any comparison.
    /// </summary>
    private static bool CheckPk(string assemblyName)
    {
        Type tp = typeof(Type).GetProperty("Assem" + "blyQuali" + "fieInternal").PropertyType;
        Object asm = tp.GetMethod("G" + "etType", new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyName });
        var publickeyInstance = tp.GetMethod("P" + "ublic" + "Key", Type.EmptyTypes).Invoke(asm, null);
        var publickey = publickeyInstance.GetType().GetMethod("G" + "e" + "t" + "Public" + "Key", Type.EmptyTypes).Invoke(publickeyInstance, null) as Byte[];

        if (publickey == null || publickey.Length == 0)
            return false;
        var control = DecryptBytes(0x31, 2382714462542337154);

        if (control.Length != publickey.Length)
            return false;
        for (var i = 0; i < control.Length; i++)
        {
            if (control[i] != publickey[i])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the Location of the named assembly. It returns an empty string when the lookup gives
    /// null or throws, and Check treats an empty result as not found.
    /// </summary>
    private static string GetSepcificAssemblyPath(string assemblyName)
    {
        try
        {
            Type tp = typeof(Type).GetProperty("As" + "se" + "mb" + "lyQuali" + "f" + "iedN" + "a" + "me").PropertyType;
            Object asm = tp.GetMethod("Ge" + "tType", new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyName });
            if (asm != null)
                return tp.GetProperty("Lo" + "ca" + "ti" + "o" + "n").GetValue(asm, null) as string;
        }
        catch (Exception) { }
        return string.Empty;
    }

    /// <summary>
    /// Picks a checker type by its static fields, then takes the first type deriving from it as the
    /// form type. It then calls the first matching static Guid method with empty values and a new
    /// form instance. The result is true when that call returns a non-empty Guid, and also true
    /// when no checker, form type or method is found.
    /// </summary>
    private static bool ShowTrialForm(string assemblyFile)
    {
        Type tp = typeof(Type).GetProperty("Asse" + "mblyQu" + "ali" + "fiedN" + "ame").PropertyType;
        Object asm = tp.GetMethod("G" + "et" + "Typ" + "e", new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyFile });
        Type[] types = tp.GetMethod("Ge" + "tT" + "y" + "pes", Type.EmptyTypes).Invoke(asm, null) as Type[];

        uint value = 4058173169;
        // 4058173169 + 1235 = 4058174404, which is still within uint range, so the sum does not
        // wrap.
        var field = value + 1235u;

        Type checkerType = null;
        foreach (Type type in types)
        {
            FieldInfo fieldHash = null;
            FieldInfo fieldStack = null;
            foreach (FieldInfo ff in type.FindMembers(MemberTypes.Field, BindingFlags.Static | BindingFlags.NonPublic, null, null))
            {
                // The unboxing cast is evaluated only for fields of type uint, so it cannot fail
                // on fields of other types.
                if (ff.FieldType == typeof(uint) && (uint)ff.GetValue(null) == field)
                    fieldHash = ff;
                if (ff.FieldType == typeof(object[]))
                {
                    var stack = ff.GetValue(null) as object[];
                    // A null array, or an array of any length other than four, does not qualify.
                    if (stack != null && stack.Length == 4)
                        fieldStack = ff;
                }
            }
            if (fieldStack != null && fieldHash != null)
            {
                checkerType = type;
                break;
            }
        }

        Type formType = null;
        if (checkerType != null)
        {
            foreach (Type type in types)
            {
                // IsSubclassOf is false for checkerType itself, so only a type deriving from it
                // can be chosen.
                if (type.IsSubclassOf(checkerType))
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
                    // Only the first three parameter types are checked. The fourth parameter
                    // receives the form instance, so it must accept that object.
                    if (method.ReturnParameter.ParameterType == typeof(Guid))
                    {
                        var parameters = method.GetParameters();
                        if (parameters != null && parameters.Length == 4 && parameters[0].ParameterType == typeof(Guid) && parameters[1].ParameterType == typeof(string) && parameters[2].ParameterType == typeof(Guid))
                        {
                            return (Guid)method.Invoke(null, new object[] { Guid.Empty, string.Empty, Guid.Empty, Activator.CreateInstance(formType) }) != Guid.Empty;
                        }
                    }
                }
            }
        }
        return true;
    }
}
