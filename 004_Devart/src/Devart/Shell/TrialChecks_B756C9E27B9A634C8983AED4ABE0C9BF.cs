/*
 * Runs a background check, started at a random delay of 5 to 10 minutes, that looks up an assembly
 * by a name from DecryptString7C77222D and tests its location, its signature and an 8-byte key,
 * along with this assembly's own signature. Most framework calls go through reflection, with type
 * and member names built at run time by the DecryptString helpers. If any test fails,
 * ShowTrialForm is run through ServiceManager.SyncInvoke. When the shell reports Visual Studio,
 * another thread waits for that call to finish and then runs TerminateProcess. The static
 * checkIsRunning flag stops checks from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;

#pragma warning disable 219
#pragma warning disable 162

namespace Devart.Shell
{
    /// <summary>
    /// Holds only static members: Check is the entry point, CkeckInternal forwards to it, and
    /// everything else supports the background thread that Check starts.
    /// </summary>
    internal sealed class TrialChecks_B756C9E27B9A634C8983AED4ABE0C9BF
    {
        /// <summary>
        /// Wraps the lambda handed to ServiceManager.SyncInvoke.Invoke, so the call site has a
        /// concrete parameterless void delegate type.
        /// </summary>
        private delegate void SyncAction();

        /// <summary>
        /// Set when Check starts its thread and cleared in that thread's finally block. It is a
        /// plain static bool with no locking.
        /// </summary>
        private static bool checkIsRunning;

        /// <summary>
        /// Returns at once and does all its work on a background, below-normal-priority thread.
        /// Calling it again while a check is running does nothing.
        /// </summary>
        internal static void Check()
        {
            // Stops a second call from starting another delayed check before the current one has
            // reached its finally block.
            if (checkIsRunning)
              return;
            // Set before the thread starts, so a call made while the thread is still sleeping
            // returns here.
            checkIsRunning = true;
            // IsBackground is true, so this thread, the sleep inside it and the threads it starts
            // do not keep the process alive at shutdown.
            new Thread(new ThreadStart(()=>
            {
                try
                {
                    // Random.Next excludes its upper bound, so the delay is between 300000 and
                    // 599999 ms, about 5 to 10 minutes.
                    Thread.Sleep(new Random().Next(300000, 600000));
                    // The location of the assembly that holds this class. Its signature is the
                    // first thing tested below.
                    string assemblyLocation = Assembly.GetExecutingAssembly().Location;
                    // The same DecryptString7C77222D call also gives the name passed to CheckPk
                    // and ShowTrialForm, so all three look at one assembly. The path is used only
                    // for CheckSignature.
                    string assembly = GetSepcificAssemblyPath(DecryptString7C77222D(163, 7801739716942215824L, 98));
                    // GetSepcificAssemblyPath returns string.Empty on any exception. Its "as
                    // string" may also yield null. Either way the check ends here, and the finally
                    // block still clears the flag.
                    if (string.IsNullOrEmpty(assembly))
                        return;
                    // The || operators short-circuit from left to right: this assembly's signature
                    // first, then the other assembly's signature, then its key. The first failure
                    // skips the remaining tests and runs the block below.
                    if (!CheckSignature(assemblyLocation) || !CheckSignature(assembly) || !CheckPk(DecryptString7C77222D(163, 7801739716942215824L, 98)))
                    {
                        // Created unsignaled. It is the only link between the callback that runs
                        // ShowTrialForm and the thread that waits to call TerminateProcess.
                        EventWaitHandle waitHanle = new ManualResetEvent(false);
                        // Captured by both lambdas. The callback writes it before calling Set, and
                        // the waiting thread reads it only after WaitOne returns.
                        var terminate = false;
                        // Started on its own thread so that the outer thread can go on to its
                        // finally block whatever the SyncInvoke call does.
                        new Thread(delegate ()
                        {
                            Devart.Shell.ServiceManager.SyncInvoke.Invoke(new TrialChecks_B756C9E27B9A634C8983AED4ABE0C9BF.SyncAction(()=>
                            {
                                // ShowTrialForm returns true when it finds no matching method, and
                                // otherwise returns whether the found method gave a non-empty
                                // Guid.
                                terminate = ShowTrialForm(DecryptString7C77222D(163, 7801739716942215824L, 98));
                                // Must come after the assignment to terminate. Set releases the
                                // waiting thread, which then reads the flag.
                                waitHanle.Set();
                            }), null);
                        }){ Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
                        // Only here is a terminating thread started. For any other IdeType the
                        // form callback runs and nothing follows it.
                        if (Devart.Shell.ServiceManager.Shell.IdeType == IdeType.Visual_Studio)
                        {
                            new Thread(delegate ()
                            {
                                // Blocks until the callback above has called Set.
                                waitHanle.WaitOne();
                                // When ShowTrialForm returned false, the thread waits another
                                // 600000 ms, which is 10 minutes, before terminating. When it
                                // returned true, it terminates at once. Both paths reach
                                // TerminateProcess.
                                if (!terminate)
                                    Thread.Sleep(600000);
                                // Tries the reflected two-argument call first and falls back to
                                // TerminateProcessByProcess if any lookup comes back null.
                                TerminateProcess();
                            }){ Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
                        }
                    }
                }
                finally
                {
                    // Runs when the outer thread's body ends, which is before the form thread and
                    // the waiting thread have finished. A new Check call can therefore start while
                    // those threads are still pending.
                    checkIsRunning = false;
                }
            })){ Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
        }
        /// <summary>
        /// Builds a 34-byte array and decodes it as UTF-16 little-endian, giving at most 17
        /// characters. Some bytes are constants. The others come from p0, p2 or a byte of p1
        /// selected by a right shift, XORed with a constant and masked to 8 bits.
        /// </summary>
        static string DecryptStringE0CDE459(byte p0, long p1, byte p2)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(p0 ^ 142));
            result.Add((byte)(p2 ^ 98));
            result.Add((byte)(((p1 >> 8) ^ 26) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 32) ^ 55) & 255));
            result.Add((byte)(((p1) ^ 163) & 255));
            result.Add((byte)(((p1 >> 48) ^ 48) & 255));
            result.Add((byte)(0));
            result.Add((byte)(117));
            result.Add((byte)(((p1 >> 56) ^ 239) & 255));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 195) & 255));
            result.Add((byte)(((p1 >> 16) ^ 110) & 255));
            result.Add((byte)(((p1 >> 24) ^ 17) & 255));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(116));
            result.Add((byte)(0));
            result.Add((byte)(80));
            result.Add((byte)(0));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(99));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            // TrimEnd removes trailing U+0000 characters. Each of these is a pair of zero bytes at
            // the end of the array.
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Uses the same scheme as DecryptStringE0CDE459, with a different byte order and different
        /// XOR constants. 32 bytes give at most 16 characters.
        /// </summary>
        static string DecryptString82D517FD(byte p0, long p1, byte p2)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(84));
            result.Add((byte)(0));
            result.Add((byte)(p0 ^ 26));
            result.Add((byte)(p2 ^ 108));
            result.Add((byte)(((p1 >> 8) ^ 55) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 32) ^ 48) & 255));
            result.Add((byte)(((p1) ^ 144) & 255));
            result.Add((byte)(((p1 >> 48) ^ 234) & 255));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(((p1 >> 56) ^ 88) & 255));
            result.Add((byte)(97));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 17) & 255));
            result.Add((byte)(((p1 >> 16) ^ 227) & 255));
            result.Add((byte)(((p1 >> 24) ^ 170) & 255));
            result.Add((byte)(0));
            result.Add((byte)(80));
            result.Add((byte)(0));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(99));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// The p3 int supplies four more derived bytes, one for each of its shifts by 0, 8, 16 and
        /// 24. 66 bytes give at most 33 characters.
        /// </summary>
        static string DecryptStringC6B42755(byte p0, long p1, byte p2, int p3)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(83));
            result.Add((byte)(((p3 >> 24) ^ 26) & 255));
            result.Add((byte)(p2 ^ 108));
            result.Add((byte)(((p1) ^ 55) & 255));
            result.Add((byte)(((p1 >> 32) ^ 163) & 255));
            result.Add((byte)(((p1 >> 40) ^ 48) & 255));
            result.Add((byte)(111));
            result.Add((byte)(((p1 >> 16) ^ 234) & 255));
            result.Add((byte)(((p3) ^ 239) & 255));
            result.Add((byte)(p0 ^ 223));
            result.Add((byte)(103));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            result.Add((byte)(((p3 >> 16) ^ 110) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 48) ^ 227) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 8) ^ 72) & 255));
            result.Add((byte)(((p3 >> 8) ^ 57) & 255));
            result.Add((byte)(((p1 >> 56) ^ 67) & 255));
            result.Add((byte)(0));
            result.Add((byte)(83));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(103));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(0));
            result.Add((byte)(116));
            result.Add((byte)(0));
            result.Add((byte)(117));
            result.Add((byte)(0));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(86));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(102));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(99));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(0));
            result.Add((byte)(116));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(69));
            result.Add((byte)(0));
            result.Add((byte)(120));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Computes its first 16 bytes with the same formulas as DecryptStringE0CDE459. Only the
        /// constant bytes differ, so the same arguments give results that share a prefix.
        /// </summary>
        static string DecryptStringE7CC7320(byte p0, long p1, byte p2)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(p0 ^ 142));
            result.Add((byte)(p2 ^ 98));
            result.Add((byte)(((p1 >> 8) ^ 26) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 32) ^ 55) & 255));
            result.Add((byte)(((p1) ^ 163) & 255));
            result.Add((byte)(((p1 >> 48) ^ 48) & 255));
            result.Add((byte)(0));
            result.Add((byte)(117));
            result.Add((byte)(((p1 >> 56) ^ 239) & 255));
            result.Add((byte)(98));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 195) & 255));
            result.Add((byte)(((p1 >> 16) ^ 110) & 255));
            result.Add((byte)(((p1 >> 24) ^ 17) & 255));
            result.Add((byte)(0));
            result.Add((byte)(99));
            result.Add((byte)(0));
            result.Add((byte)(75));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(121));
            result.Add((byte)(0));
            result.Add((byte)(84));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(107));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Fourteen bytes give at most 7 characters. Its derived bytes are laid out the same way as
        /// in DecryptString9E7EC5DD.
        /// </summary>
        static string DecryptString01B6BED1(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(p0 ^ 36));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 16) ^ 98) & 255));
            result.Add((byte)(((p1 >> 8) ^ 26) & 255));
            result.Add((byte)(((p1) ^ 108) & 255));
            result.Add((byte)(((p1 >> 56) ^ 55) & 255));
            result.Add((byte)(78));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 32) ^ 144) & 255));
            result.Add((byte)(((p1 >> 48) ^ 234) & 255));
            result.Add((byte)(109));
            result.Add((byte)(((p1 >> 40) ^ 223) & 255));
            result.Add((byte)(101));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Twelve bytes give at most 6 characters. Its layout is the same as DecryptString62ABF885,
        /// which gets the same p1 bytes from a different p1 value.
        /// </summary>
        static string DecryptStringCE23F3F6(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(((p1 >> 56) ^ 36) & 255));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(((p1 >> 40) ^ 26) & 255));
            result.Add((byte)(p0 ^ 108));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 8) ^ 163) & 255));
            result.Add((byte)(((p1 >> 16) ^ 48) & 255));
            // This line and the three after it drop the & 255 mask. The (byte) cast of a long
            // keeps only its low 8 bits in unchecked code, so the result is the same.
            result.Add((byte)((p1) ^ 96));
            result.Add((byte)((p1 >> 24) ^ 151));
            result.Add((byte)((p1 >> 32) ^ 77));
            result.Add((byte)((p1 >> 48) ^ 104));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Sixteen bytes give at most 8 characters. The derived bytes match DecryptString7E38C658
        /// and DecryptString2DE8988A position by position. Only the first byte and the constants at
        /// indexes 6 and 14 differ.
        /// </summary>
        static string DecryptStringBDFFE5F2(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(71));
            result.Add((byte)(((p1 >> 8) ^ 142) & 255));
            result.Add((byte)(((p1 >> 16) ^ 98) & 255));
            result.Add((byte)(p0 ^ 26));
            result.Add((byte)(((p1 >> 48) ^ 108) & 255));
            result.Add((byte)(0));
            result.Add((byte)(84));
            result.Add((byte)(((p1 >> 32) ^ 48) & 255));
            result.Add((byte)(((p1 >> 56) ^ 144) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 239) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1) ^ 88) & 255));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            result.Add((byte)(115));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// CheckPk, CheckSignature, GetSepcificAssemblyPath, ShowTrialForm and TerminateProcess all
        /// pass (26, -207291817265099212) here. The result names a property looked up on
        /// typeof(Type).
        /// </summary>
        static string DecryptString7E38C658(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(65));
            result.Add((byte)(((p1 >> 8) ^ 142) & 255));
            result.Add((byte)(((p1 >> 16) ^ 98) & 255));
            result.Add((byte)(p0 ^ 26));
            result.Add((byte)(((p1 >> 48) ^ 108) & 255));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(((p1 >> 32) ^ 48) & 255));
            result.Add((byte)(((p1 >> 56) ^ 144) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 239) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1) ^ 88) & 255));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            result.Add((byte)(121));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Called only from GetSepcificAssemblyPath. The result names the property read from the
        /// loaded assembly object.
        /// </summary>
        static string DecryptString2DE8988A(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(76));
            result.Add((byte)(((p1 >> 8) ^ 142) & 255));
            result.Add((byte)(((p1 >> 16) ^ 98) & 255));
            result.Add((byte)(p0 ^ 26));
            result.Add((byte)(((p1 >> 48) ^ 108) & 255));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(((p1 >> 32) ^ 48) & 255));
            result.Add((byte)(((p1 >> 56) ^ 144) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 239) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1) ^ 88) & 255));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            result.Add((byte)(110));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Thirty-eight bytes give at most 19 characters. With the arguments used here, the result
        /// is the string argument passed to the first reflected call in TerminateProcess and
        /// CheckSignature.
        /// </summary>
        static string DecryptString33DB9F71(byte p0, long p1, byte p2)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(((p1) ^ 142) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 32) ^ 26) & 255));
            result.Add((byte)(p0 ^ 108));
            result.Add((byte)(((p1 >> 48) ^ 55) & 255));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(p2 ^ 144));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 40) ^ 223) & 255));
            result.Add((byte)(((p1 >> 16) ^ 88) & 255));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            result.Add((byte)(((p1 >> 56) ^ 110) & 255));
            result.Add((byte)(83));
            result.Add((byte)(((p1 >> 8) ^ 227) & 255));
            result.Add((byte)(104));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(108));
            result.Add((byte)(0));
            result.Add((byte)(108));
            result.Add((byte)(0));
            result.Add((byte)(46));
            result.Add((byte)(0));
            result.Add((byte)(67));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(109));
            result.Add((byte)(0));
            result.Add((byte)(109));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Uses the same derived-byte layout and XOR constants as DecryptStringC6B42755. Only the
        /// constant bytes differ.
        /// </summary>
        static string DecryptStringB27BD708(byte p0, long p1, byte p2, int p3)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(68));
            result.Add((byte)(((p3 >> 24) ^ 26) & 255));
            result.Add((byte)(p2 ^ 108));
            result.Add((byte)(((p1) ^ 55) & 255));
            result.Add((byte)(((p1 >> 32) ^ 163) & 255));
            result.Add((byte)(((p1 >> 40) ^ 48) & 255));
            result.Add((byte)(97));
            result.Add((byte)(((p1 >> 16) ^ 234) & 255));
            result.Add((byte)(((p3) ^ 239) & 255));
            result.Add((byte)(p0 ^ 223));
            result.Add((byte)(116));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            result.Add((byte)(((p3 >> 16) ^ 110) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 48) ^ 227) & 255));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 8) ^ 72) & 255));
            result.Add((byte)(((p3 >> 8) ^ 57) & 255));
            result.Add((byte)(((p1 >> 56) ^ 67) & 255));
            result.Add((byte)(0));
            result.Add((byte)(109));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(46));
            result.Add((byte)(0));
            result.Add((byte)(85));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(0));
            result.Add((byte)(102));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(78));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(0));
            result.Add((byte)(116));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(118));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(77));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(116));
            result.Add((byte)(0));
            result.Add((byte)(104));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(100));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Derives the same p1 bytes as DecryptString01B6BED1. The callers pass p1 values that
        /// differ in their upper 32 bits.
        /// </summary>
        static string DecryptString9E7EC5DD(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(p0 ^ 36));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 16) ^ 98) & 255));
            result.Add((byte)(((p1 >> 8) ^ 26) & 255));
            result.Add((byte)(((p1) ^ 108) & 255));
            result.Add((byte)(((p1 >> 56) ^ 55) & 255));
            result.Add((byte)(84));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 32) ^ 144) & 255));
            result.Add((byte)(((p1 >> 48) ^ 234) & 255));
            result.Add((byte)(112));
            result.Add((byte)(((p1 >> 40) ^ 223) & 255));
            result.Add((byte)(101));
            result.Add((byte)(((p1 >> 24) ^ 195) & 255));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Its layout is the same as DecryptStringCE23F3F6. Called only from
        /// TerminateProcessByProcess.
        /// </summary>
        static string DecryptString62ABF885(byte p0, long p1)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(((p1 >> 56) ^ 36) & 255));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(((p1 >> 40) ^ 26) & 255));
            result.Add((byte)(p0 ^ 108));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 8) ^ 163) & 255));
            result.Add((byte)(((p1 >> 16) ^ 48) & 255));
            result.Add((byte)((p1) ^ 96));
            result.Add((byte)((p1 >> 24) ^ 151));
            result.Add((byte)((p1 >> 32) ^ 77));
            result.Add((byte)((p1 >> 48) ^ 104));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Fifty-two bytes give at most 26 characters. It is used only as the type name in
        /// TerminateProcessByProcess.
        /// </summary>
        static string DecryptString5AF5627D(byte p0, long p1, byte p2)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(83));
            result.Add((byte)(((p1 >> 40) ^ 98) & 255));
            result.Add((byte)(((p1 >> 16) ^ 26) & 255));
            result.Add((byte)(((p1 >> 24) ^ 108) & 255));
            result.Add((byte)(((p1 >> 48) ^ 55) & 255));
            result.Add((byte)(0));
            result.Add((byte)(p2 ^ 48));
            result.Add((byte)(((p1) ^ 144) & 255));
            result.Add((byte)(((p1 >> 56) ^ 234) & 255));
            result.Add((byte)(((p1 >> 32) ^ 239) & 255));
            result.Add((byte)(((p1 >> 8) ^ 223) & 255));
            result.Add((byte)(p0 ^ 88));
            result.Add((byte)(46));
            result.Add((byte)(0));
            result.Add((byte)(68));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(97));
            result.Add((byte)(0));
            result.Add((byte)(103));
            result.Add((byte)(0));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(116));
            result.Add((byte)(0));
            result.Add((byte)(105));
            result.Add((byte)(0));
            result.Add((byte)(99));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(46));
            result.Add((byte)(0));
            result.Add((byte)(80));
            result.Add((byte)(0));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(111));
            result.Add((byte)(0));
            result.Add((byte)(99));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Twenty-six bytes give at most 13 characters. Check calls it three times with the same
        /// arguments, so the three names it produces are equal.
        /// </summary>
        static string DecryptString7C77222D(byte p0, long p1, byte p2)
        {
            List<byte> result = new List<byte>();
            result.Add((byte)(((p1 >> 24) ^ 142) & 255));
            result.Add((byte)(p2 ^ 98));
            result.Add((byte)(111));
            result.Add((byte)(((p1 >> 56) ^ 108) & 255));
            result.Add((byte)(99));
            result.Add((byte)(p0 ^ 163));
            result.Add((byte)(((p1 >> 48) ^ 48) & 255));
            result.Add((byte)(((p1) ^ 144) & 255));
            result.Add((byte)(109));
            result.Add((byte)(((p1 >> 32) ^ 239) & 255));
            result.Add((byte)(((p1 >> 8) ^ 223) & 255));
            result.Add((byte)(((p1 >> 40) ^ 88) & 255));
            result.Add((byte)(110));
            result.Add((byte)(0));
            result.Add((byte)(((p1 >> 16) ^ 17) & 255));
            result.Add((byte)(0));
            result.Add((byte)(101));
            result.Add((byte)(0));
            result.Add((byte)(114));
            result.Add((byte)(0));
            result.Add((byte)(115));
            result.Add((byte)(0));
            result.Add((byte)(113));
            result.Add((byte)(0));
            result.Add((byte)(108));
            result.Add((byte)(0));
            return Encoding.Unicode.GetString(result.ToArray()).TrimEnd('\0');
        }
        /// <summary>
        /// Ignores all four arguments, starts the check through Check, and always returns 0. If a
        /// check is already running, Check does nothing.
        /// </summary>
        static uint CkeckInternal(uint a, uint b, uint c, uint d)
        {
            Check();
            return 0U;
        }
        /// <summary>
        /// Every member name comes from a DecryptString helper. The chain stops at the first null
        /// result and falls through to TerminateProcessByProcess.
        /// </summary>
        static void TerminateProcess()
        {
            // Takes the declared type of a property on System.Type. The following GetMethod calls
            // are made on that type, not on the property's value.
            Type type = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212)).PropertyType;
            // Invokes a static method that takes one string, with a built name as the argument. A
            // null result skips straight to the fallback.
            object loadedAssembly = type.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920), new Type[]{ typeof(string) }).Invoke(null, new object[] { DecryptString33DB9F71(108, 7944819783589487562, 144) });
            // The same lookup chain appears in CheckSignature. There, a null at this point makes
            // the result false.
            if (loadedAssembly != null)
            {
                // An instance method taking a string is called on the object returned above. Its
                // result is kept only if it is a Type, because of the "as Type".
                Type helperType = type.GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552), new Type[]{ typeof(string) }).Invoke(loadedAssembly, new object[] { DecryptStringB27BD708(223, 3359739016691459895, 9, 440416669) }) as Type;
                if (helperType != null)
                {
                    MethodInfo method = helperType.GetMethod(DecryptStringE0CDE459(201, -1192414573048725597, 98));
                    if (method != null)
                    {
                        // The result of this parameterless static method is passed, unchanged, as
                        // the first argument to the method found on the next line.
                        object processHandle = method.Invoke(null, null);
                        // The lookup requires the exact parameter types (IntPtr, uint). A method
                        // with any other signature is not found, and the fallback runs.
                        method = helperType.GetMethod(DecryptString82D517FD(127, 6378052950880896400, 108), new Type[]{ typeof(IntPtr),typeof(uint) });
                        if (method != null)
                        {
                            // Returns at once, so the fallback runs only when a lookup has failed.
                            method.Invoke(null, new object[] { processHandle, 0U });
                            return;
                        }
                    }
                }
            }
            // Reached when any of the reflected lookups above returned null.
            TerminateProcessByProcess();
        }
        /// <summary>
        /// Unlike TerminateProcess, this method makes no null checks. A missing type or method
        /// throws on this thread, and there is no catch here.
        /// </summary>
        static void TerminateProcessByProcess()
        {
            // Reads the same System.Type property as the other methods do, but reads its value for
            // the typeof(Uri) object, not its declared type.
            object uri = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212)).GetValue(typeof(Uri), null);
            // Calls an instance method that takes a string, found on the runtime type of that
            // value, and casts the result to Type. The cast throws if the result is not a Type.
            Type type = (Type)uri.GetType().GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552), new Type[]{ typeof(string) }).Invoke(uri, new object[] { DecryptString5AF5627D(88, -8123259047414353264, 68) });
            object obj = type.GetMethod(DecryptStringE0CDE459(201, -1192414573048725597, 98)).Invoke(null, null);
            // A parameterless instance method called on the object created by the static call on
            // the line before.
            type.GetMethod(DecryptString62ABF885(0, 8027695256339271520)).Invoke(obj, null);
        }
        /// <summary>
        /// Returns the bool from a reflected static method with the signature (string, bool, ref
        /// bool). It returns false when any lookup fails, so an unresolved method counts as a
        /// failed check in Check.
        /// </summary>
        static bool CheckSignature(string assemblyName)
        {
            Type type = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212)).PropertyType;
            object loadedAssembly = type.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920), new Type[]{ typeof(string) }).Invoke(null, new object[] { DecryptString33DB9F71(108, 7944819783589487562, 144) });
            if (loadedAssembly != null)
            {
                Type helperType = type.GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552), new Type[]{ typeof(string) }).Invoke(loadedAssembly, new object[] { DecryptStringB27BD708(223, 3359739016691459895, 9, 440416669) }) as Type;
                if (helperType != null)
                {
                    // MakeByRefType is needed to match the third parameter, which is a ref bool.
                    // Without it, GetMethod would not find the method.
                    MethodInfo method = helperType.GetMethod(DecryptStringC6B42755(223, 2774833997906847031, 24, 438319489), new Type[]{ typeof(string),typeof(bool),typeof(bool).MakeByRefType() });
                    if (method != null)
                    {
                        // Boxed into the argument array. Invoke writes the ref result back into
                        // that array, not into this local, and the code never reads it.
                        bool status = false;
                        // Passes true as the second argument. The cast to bool throws if the
                        // method returns something else.
                        return (bool)method.Invoke(null, new object[] { assemblyName, true, status });
                    }
                }
            }
            // Reached when the assembly object, the helper type or the method could not be
            // resolved.
            return false;
        }
        /// <summary>
        /// Builds exactly 8 bytes, 7 from the bytes of p1 and the last from p0, each XORed with a
        /// constant. CheckPk compares the array it gets against these bytes.
        /// </summary>
        static byte[] DecryptBytes09AF7300EEC23701(byte p0, long p1)
        {
            return new List<byte>{ (byte)(((p1 >> 32) ^ 36) & 255), (byte)(((p1 >> 56) ^ 142) & 255), (byte)(((p1 >> 48) ^ 98) & 255), (byte)(((p1 >> 40) ^ 26) & 255), (byte)(((p1) ^ 108) & 255), (byte)(((p1 >> 24) ^ 55) & 255), (byte)(((p1 >> 8) ^ 163) & 255), (byte)(p0 ^ 48) }.ToArray();
        }
        /// <summary>
        /// Returns true only when the byte array from the loaded assembly is the same length as the
        /// 8-byte reference and every byte matches it in order.
        /// </summary>
        static bool CheckPk(string assemblyName)
        {
            Type type = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212)).PropertyType;
            // Loads the assembly by name, not by path. It is not wrapped in try/catch, so a
            // failure throws on the checking thread.
            object assembly = type.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920), new Type[]{ typeof(string) }).Invoke(null, new object[] { assemblyName });
            // A parameterless method on the loaded assembly. Its result is queried again on the
            // next line for the byte array.
            object obj = type.GetMethod(DecryptString01B6BED1(99, 4029279046088464920), Type.EmptyTypes).Invoke(assembly, null);
            byte[] bytes = obj.GetType().GetMethod(DecryptStringE7CC7320(201, -1197764796562374749, 98), Type.EmptyTypes).Invoke(obj, null) as byte[];
            // A null result, including a return value that is not a byte[], and an empty array
            // both count as a mismatch.
            if (bytes == null || bytes.Length == 0)
                return false;
            // Arrays of any length other than 8 fail the length test below before any byte is
            // compared.
            byte[] pk = DecryptBytes09AF7300EEC23701(49, 2382714462542337154);
            // Lets the loop index both arrays without going out of range.
            if (pk.Length != bytes.Length)
                return false;
            // Stops at the first differing byte. For example, arrays that differ only at index 7
            // fail on the last pass.
            for (int i = 0; i < pk.Length; i++)
            {
                if (pk[i] != bytes[i])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the value of a reflected property of the loaded assembly. Any exception,
        /// including a failed load, is swallowed and gives string.Empty.
        /// </summary>
        static string GetSepcificAssemblyPath(string assemblyName)
        {
            try
            {
                Type type = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212)).PropertyType;
                object loadedAssembly = type.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920), new Type[]{ typeof(string) }).Invoke(null, new object[] { assemblyName });
                // Gives null, not string.Empty, if the property value is not a string. Check
                // treats both the same way through IsNullOrEmpty.
                if (loadedAssembly != null)
                    return type.GetProperty(DecryptString2DE8988A(26, -2013242964422324681)).GetValue(loadedAssembly, null) as string;
            }
            catch (Exception)
            {
            }
            // Reached on any exception and whenever the load returns null.
            return string.Empty;
        }
        /// <summary>
        /// Searches the named assembly's types in three passes: first for a marker type, then for a
        /// type derived from it, then for a static method that returns a Guid. It returns true
        /// whenever any pass finds nothing.
        /// </summary>
        static bool ShowTrialForm(string assemblyFile)
        {
            Type type = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212)).PropertyType;
            object loadedAssembly = type.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920), new Type[]{ typeof(string) }).Invoke(null, new object[] { assemblyFile });
            // A parameterless method on the assembly object. Its result is used only if it is a
            // Type[]. If it is null, the foreach below throws.
            Type[] types = type.GetMethod(DecryptStringBDFFE5F2(26, -1650394231651987907), Type.EmptyTypes).Invoke(loadedAssembly, null) as Type[];
            int staticIn2 = 1235;
            uint trialDays = 4058173169U;
            // 1235 + 4058173169 = 4058174404. This is below uint.MaxValue (4294967295), so the sum
            // does not overflow.
            uint trialDaysA = (uint)staticIn2 + trialDays;
            Type buildEOP = null;
            // A type qualifies only if it has a static non-public uint field equal to 4058174404
            // and a static non-public object[] field that currently holds exactly 4 elements.
            foreach (var buildEOP2 in types)
            {
                FieldInfo daysField = null;
                FieldInfo arrayField = null;
                // The FieldInfo cast in the next loop works because FindMembers with
                // MemberTypes.Field returns only fields.
                MemberInfo[] fi = buildEOP2.FindMembers(MemberTypes.Field, BindingFlags.Static | BindingFlags.NonPublic, null, null);
                foreach (FieldInfo field in fi)
                {
                    // The (uint) unboxing cast is reached only after the FieldType test, so it
                    // cannot fail on a field of another type.
                    if (field.FieldType == typeof(uint) && (uint)field.GetValue(null) == trialDaysA)
                        daysField = field;
                    if (field.FieldType == typeof(object[]))
                    {
                        // A null value, or an array of any length other than 4, leaves arrayField
                        // unset. If a type has several such fields, the last matching one is kept.
                        object[] obj = field.GetValue(null) as object[];
                        if (obj != null && obj.Length == 4)
                            arrayField = field;
                    }
                }
                // Both fields are reset for each type, so the two must be found on the same type.
                // The first type that has both ends the search.
                if (arrayField != null && daysField != null)
                {
                    buildEOP = buildEOP2;
                    break;
                }
            }
            Type eopCheck = null;
            if (buildEOP != null)
            {
                // IsSubclassOf excludes the marker type itself. The first derived type in the
                // order of the types array is used.
                foreach (var buildEOP2 in types)
                {
                    // Walks the whole base chain, so a type two or more levels below buildEOP also
                    // matches.
                    if (buildEOP2.IsSubclassOf(buildEOP))
                    {
                        eopCheck = buildEOP2;
                        break;
                    }
                }
            }
            if (eopCheck != null)
            {
                // Searches every type, not only the marker type and its subclass. The first method
                // that matches is invoked, and its result is returned.
                foreach (var type2 in types)
                {
                    MemberInfo[] methods = type2.FindMembers(MemberTypes.Method, BindingFlags.Static | BindingFlags.NonPublic, null, null);
                    foreach (MethodInfo method in methods)
                    {
                        // Only the return type is tested here. The parameter tests on the line
                        // below then narrow the match.
                        if (method.ReturnParameter.ParameterType == typeof(Guid))
                        {
                            ParameterInfo[] parameters = method.GetParameters();
                            // The fourth parameter's type is not checked. It receives a new
                            // instance of the derived type, made through its public parameterless
                            // constructor. The result is true for any Guid other than Guid.Empty.
                            if (parameters != null && parameters.Length == 4 && parameters[0].ParameterType == typeof(Guid) && parameters[1].ParameterType == typeof(string) && parameters[2].ParameterType == typeof(Guid))
                                return (Guid)method.Invoke(null, new object[] { Guid.Empty, string.Empty, Guid.Empty, Activator.CreateInstance(eopCheck) }) != Guid.Empty;
                        }
                    }
                }
            }
            // Reached when no marker type, no derived type or no matching method is found. Check
            // then terminates without the 10-minute wait.
            return true;
        }
    }
}
