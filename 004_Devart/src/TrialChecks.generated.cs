/*
 * Runs a delayed background verification that resolves types and members by reflection, using
 * names rebuilt at runtime from byte sequences. When a check fails, it shows a form and later ends
 * the host process. Check starts a background thread that sleeps for five to ten minutes, then
 * tests the executing assembly and a second named assembly with CheckSignature and CheckPk. On
 * failure, ShowTrialForm runs through the shell's SyncInvoke on another thread. When the IDE type
 * is Visual Studio, a third thread waits for that result and calls TerminateProcess, which falls
 * back to TerminateProcessByProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

/// <summary>
/// Holds only static members and keeps no instance state; Check is the only non-private member.
/// </summary>
internal sealed class TrialChecks_DF1DD2B106791A4C8C800EDB758FA271
{
    /// <summary>
    /// Parameterless delegate that wraps the ShowTrialForm call handed to SyncInvoke.
    /// </summary>
    private delegate void D();
	/// <summary>
	/// Set by Check before its worker thread starts and cleared in that thread's finally block. A
	/// second call returns early only while the outer worker is alive, not while the threads it
	/// spawned are still running.
	/// </summary>
	private static bool checkIsRunning;

	/// <summary>
	/// Builds a UTF-16 string from a fixed byte layout. Some bytes are constants; the others come
	/// from the arguments, each XORed with a constant and masked to 8 bits. For val = 0x0100 the
	/// third byte is (0x01 ^ 26) &amp; 0xFF = 27. The 34 bytes decode to 17 characters, so the text
	/// depends on the exact argument values passed at each call site.
	/// </summary>
	static string DecryptStringE0CDE459(byte key, long val, byte key2)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(key ^ 142));
		bytes.Add((byte)(key2 ^ 98));
		bytes.Add((byte)((val >> 8 ^ 26) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 32 ^ 55) & 0xFF));
		bytes.Add((byte)((val ^ 163) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 48) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(117));
		bytes.Add((byte)((val >> 56 ^ 239) & 0xFF));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 195) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 110) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 17) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)(116));
		bytes.Add((byte)(0));
		bytes.Add((byte)(80));
		bytes.Add((byte)(0));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(99));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		// Encoding.Unicode reads each byte pair low byte first, so even positions are low bytes
		// and odd positions high bytes; TrimEnd removes any trailing U+0000 characters.
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Same scheme as DecryptStringE0CDE459 with a different layout and different XOR constants; 32
	/// bytes give 16 characters.
	/// </summary>
	static string DecryptString82D517FD(byte key, long val, byte key2)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(84));
		bytes.Add((byte)(0));
		bytes.Add((byte)(key ^ 26));
		bytes.Add((byte)(key2 ^ 108));
		bytes.Add((byte)((val >> 8 ^ 55) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 32 ^ 48) & 0xFF));
		bytes.Add((byte)((val ^ 144) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 234) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)((val >> 56 ^ 88) & 0xFF));
		bytes.Add((byte)(97));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 17) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 227) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 170) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(80));
		bytes.Add((byte)(0));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(99));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Same scheme with a fourth argument, key3, whose four bytes are each shifted out and XORed;
	/// 66 bytes give 33 characters.
	/// </summary>
	static string DecryptStringC6B42755(byte key, long val, byte key2, int key3)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(83));
		bytes.Add((byte)(key3 >> 24 ^ 26));
		bytes.Add((byte)(key2 ^ 108));
		// There is no 0xFF mask here, but in the default unchecked context the cast to byte keeps
		// only the low 8 bits, matching the masked lines.
		bytes.Add((byte)(val ^ 55));
		bytes.Add((byte)((val >> 32 ^ 163) & 0xFF));
		bytes.Add((byte)((val >> 40 ^ 48) & 0xFF));
		bytes.Add((byte)(111));
		bytes.Add((byte)((val >> 16 ^ 234) & 0xFF));
		bytes.Add((byte)((key3 ^ 239) & 0xFF));
		bytes.Add((byte)(key ^ 223));
		bytes.Add((byte)(103));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		bytes.Add((byte)((key3 >> 16 ^ 110) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 48 ^ 227) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 8 ^ 72) & 0xFF));
		bytes.Add((byte)((key3 >> 8 ^ 57) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 67) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(83));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(103));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)(0));
		bytes.Add((byte)(116));
		bytes.Add((byte)(0));
		bytes.Add((byte)(117));
		bytes.Add((byte)(0));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(86));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(102));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(99));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)(0));
		bytes.Add((byte)(116));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)(69));
		bytes.Add((byte)(0));
		bytes.Add((byte)(120));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Same argument slots and XOR constants as DecryptStringE0CDE459, differing only in some
	/// constant bytes; 34 bytes give 17 characters.
	/// </summary>
	static string DecryptStringE7CC7320(byte key, long val, byte key2)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(key ^ 142));
		bytes.Add((byte)(key2 ^ 98));
		bytes.Add((byte)((val >> 8 ^ 26) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 32 ^ 55) & 0xFF));
		bytes.Add((byte)((val ^ 163) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 48) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(117));
		bytes.Add((byte)((val >> 56 ^ 239) & 0xFF));
		bytes.Add((byte)(98));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 195) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 110) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 17) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(99));
		bytes.Add((byte)(0));
		bytes.Add((byte)(75));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(121));
		bytes.Add((byte)(0));
		bytes.Add((byte)(84));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(107));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Two-argument variant in which key and all eight bytes of val fill the non-constant slots; 14
	/// bytes give 7 characters.
	/// </summary>
	static string DecryptString01B6BED1(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(key ^ 36));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 16 ^ 98) & 0xFF));
		bytes.Add((byte)((val >> 8 ^ 26) & 0xFF));
		bytes.Add((byte)((val ^ 108) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 55) & 0xFF));
		bytes.Add((byte)(78));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 32 ^ 144) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 234) & 0xFF));
		bytes.Add((byte)(109));
		bytes.Add((byte)((val >> 40 ^ 223) & 0xFF));
		bytes.Add((byte)(101));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Each byte of val and the key are used once; 12 bytes give 6 characters.
	/// </summary>
	static string DecryptStringCE23F3F6(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)((val >> 56 ^ 36) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)((val >> 40 ^ 26) & 0xFF));
		bytes.Add((byte)(key ^ 108));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 8 ^ 163) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 48) & 0xFF));
		bytes.Add((byte)((val ^ 96) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 151) & 0xFF));
		bytes.Add((byte)((val >> 32 ^ 77) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 104) & 0xFF));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// 16 bytes give 8 characters. DecryptString7E38C658 and DecryptString2DE8988A use the same
	/// argument slots and XOR constants and differ only in three constant bytes.
	/// </summary>
	static string DecryptStringBDFFE5F2(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(71));
		bytes.Add((byte)((val >> 8 ^ 142) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 98) & 0xFF));
		bytes.Add((byte)(key ^ 26));
		bytes.Add((byte)((val >> 48 ^ 108) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(84));
		bytes.Add((byte)((val >> 32 ^ 48) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 144) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 239) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val ^ 88) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	static string DecryptString7E38C658(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(65));
		bytes.Add((byte)((val >> 8 ^ 142) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 98) & 0xFF));
		bytes.Add((byte)(key ^ 26));
		bytes.Add((byte)((val >> 48 ^ 108) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)((val >> 32 ^ 48) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 144) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 239) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val ^ 88) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		bytes.Add((byte)(121));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	static string DecryptString2DE8988A(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(76));
		bytes.Add((byte)((val >> 8 ^ 142) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 98) & 0xFF));
		bytes.Add((byte)(key ^ 26));
		bytes.Add((byte)((val >> 48 ^ 108) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)((val >> 32 ^ 48) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 144) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 239) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val ^ 88) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// 38 bytes give 19 characters; key and key2 each fill one slot.
	/// </summary>
	static string DecryptString33DB9F71(byte key, long val, byte key2)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)((val ^ 142) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 32 ^ 26) & 0xFF));
		bytes.Add((byte)(key ^ 108));
		bytes.Add((byte)((val >> 48 ^ 55) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)(key2 ^ 144));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 40 ^ 223) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 88) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 110) & 0xFF));
		bytes.Add((byte)(83));
		bytes.Add((byte)((val >> 8 ^ 227) & 0xFF));
		bytes.Add((byte)(104));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(108));
		bytes.Add((byte)(0));
		bytes.Add((byte)(108));
		bytes.Add((byte)(0));
		bytes.Add((byte)(46));
		bytes.Add((byte)(0));
		bytes.Add((byte)(67));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(109));
		bytes.Add((byte)(0));
		bytes.Add((byte)(109));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Same argument slots and XOR constants as DecryptStringC6B42755 with different constant
	/// bytes; 66 bytes give 33 characters.
	/// </summary>
	static string DecryptStringB27BD708(byte key, long val, byte key2, int key3)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(68));
		bytes.Add((byte)(key3 >> 24 ^ 26));
		bytes.Add((byte)(key2 ^ 108));
		bytes.Add((byte)(val ^ 55));
		bytes.Add((byte)((val >> 32 ^ 163) & 0xFF));
		bytes.Add((byte)((val >> 40 ^ 48) & 0xFF));
		bytes.Add((byte)(97));
		bytes.Add((byte)((val >> 16 ^ 234) & 0xFF));
		bytes.Add((byte)((key3 ^ 239) & 0xFF));
		bytes.Add((byte)(key ^ 223));
		bytes.Add((byte)(116));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		bytes.Add((byte)((key3 >> 16 ^ 110) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 48 ^ 227) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 8 ^ 72) & 0xFF));
		bytes.Add((byte)((key3 >> 8 ^ 57) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 67) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(109));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)(46));
		bytes.Add((byte)(0));
		bytes.Add((byte)(85));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)(0));
		bytes.Add((byte)(102));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(78));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)(0));
		bytes.Add((byte)(116));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(118));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(77));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(116));
		bytes.Add((byte)(0));
		bytes.Add((byte)(104));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(100));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Same argument slots and XOR constants as DecryptString01B6BED1 with different constants; 14
	/// bytes give 7 characters.
	/// </summary>
	static string DecryptString9E7EC5DD(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(key ^ 36));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 16 ^ 98) & 0xFF));
		bytes.Add((byte)((val >> 8 ^ 26) & 0xFF));
		bytes.Add((byte)((val ^ 108) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 55) & 0xFF));
		bytes.Add((byte)(84));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 32 ^ 144) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 234) & 0xFF));
		bytes.Add((byte)(112));
		bytes.Add((byte)((val >> 40 ^ 223) & 0xFF));
		bytes.Add((byte)(101));
		bytes.Add((byte)((val >> 24 ^ 195) & 0xFF));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Same argument slots and XOR constants as DecryptStringCE23F3F6 with one different constant;
	/// 12 bytes give 6 characters.
	/// </summary>
	static string DecryptString62ABF885(byte key, long val)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)((val >> 56 ^ 36) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)((val >> 40 ^ 26) & 0xFF));
		bytes.Add((byte)(key ^ 108));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 8 ^ 163) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 48) & 0xFF));
		bytes.Add((byte)((val ^ 96) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 151) & 0xFF));
		bytes.Add((byte)((val >> 32 ^ 77) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 104) & 0xFF));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// 52 bytes give 26 characters.
	/// </summary>
	static string DecryptString5AF5627D(byte key, long val, byte key2)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)(83));
		bytes.Add((byte)((val >> 40 ^ 98) & 0xFF));
		bytes.Add((byte)((val >> 16 ^ 26) & 0xFF));
		bytes.Add((byte)((val >> 24 ^ 108) & 0xFF));
		bytes.Add((byte)((val >> 48 ^ 55) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(key2 ^ 48));
		bytes.Add((byte)((val ^ 144) & 0xFF));
		bytes.Add((byte)((val >> 56 ^ 234) & 0xFF));
		bytes.Add((byte)((val >> 32 ^ 239) & 0xFF));
		bytes.Add((byte)((val >> 8 ^ 223) & 0xFF));
		bytes.Add((byte)(key ^ 88));
		bytes.Add((byte)(46));
		bytes.Add((byte)(0));
		bytes.Add((byte)(68));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(97));
		bytes.Add((byte)(0));
		bytes.Add((byte)(103));
		bytes.Add((byte)(0));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(116));
		bytes.Add((byte)(0));
		bytes.Add((byte)(105));
		bytes.Add((byte)(0));
		bytes.Add((byte)(99));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(46));
		bytes.Add((byte)(0));
		bytes.Add((byte)(80));
		bytes.Add((byte)(0));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)(111));
		bytes.Add((byte)(0));
		bytes.Add((byte)(99));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// 26 bytes give 13 characters; this result names the assembly that Check looks up, verifies
	/// and passes to ShowTrialForm.
	/// </summary>
	static string DecryptString7C77222D(byte key, long val, byte key2)
	{
		List<byte> bytes = new List<byte>();
		bytes.Add((byte)((val >> 24 ^ 142) & 0xFF));
		bytes.Add((byte)(key2 ^ 98));
		bytes.Add((byte)(111));
		bytes.Add((byte)((val >> 56 ^ 108) & 0xFF));
		bytes.Add((byte)(99));
		bytes.Add((byte)(key ^ 163));
		bytes.Add((byte)((val >> 48 ^ 48) & 0xFF));
		bytes.Add((byte)((val ^ 144) & 0xFF));
		bytes.Add((byte)(109));
		bytes.Add((byte)((val >> 32 ^ 239) & 0xFF));
		bytes.Add((byte)((val >> 8 ^ 223) & 0xFF));
		bytes.Add((byte)((val >> 40 ^ 88) & 0xFF));
		bytes.Add((byte)(110));
		bytes.Add((byte)(0));
		bytes.Add((byte)((val >> 16 ^ 17) & 0xFF));
		bytes.Add((byte)(0));
		bytes.Add((byte)(101));
		bytes.Add((byte)(0));
		bytes.Add((byte)(114));
		bytes.Add((byte)(0));
		bytes.Add((byte)(115));
		bytes.Add((byte)(0));
		bytes.Add((byte)(113));
		bytes.Add((byte)(0));
		bytes.Add((byte)(108));
		bytes.Add((byte)(0));
		return System.Text.Encoding.Unicode.GetString(bytes.ToArray()).TrimEnd('\0');
	}


	/// <summary>
	/// Ignores all four arguments, starts Check and always returns 0.
	/// </summary>
	static uint CkeckInternal(uint a, uint b, uint c, uint d)
	{
		Check();
		return 0;
	}

	/// <summary>
	/// Returns at once. The work runs on a below-normal-priority background thread, so it does not
	/// block the caller or keep the process alive.
	/// </summary>
	internal static void Check()
	{
		// Guard against starting a second worker while one is still sleeping or checking.
		if (checkIsRunning)
		return;
		checkIsRunning = true;
		new System.Threading.Thread((ThreadStart)delegate
		{
			try
			{
				// Random.Next excludes its upper bound, so the delay is 300000 to 599999 ms, from
				// five minutes to just under ten.
				Thread.Sleep(new Random().Next(300000, 600000));
				string assemblyLocation = Assembly.GetExecutingAssembly().Location;
				// An empty result from a failed lookup, or from an exception swallowed in
				// GetSepcificAssemblyPath, ends the check with no action; IsNullOrEmpty also
				// covers a null path.
				string assemblyFile = GetSepcificAssemblyPath(DecryptString7C77222D(163, 7801739716942215824L, (byte)98));
				if (string.IsNullOrEmpty(assemblyFile))
				return;
				// The conditions short-circuit, so the remaining checks are skipped once one
				// fails. CheckSignature receives file paths, while CheckPk receives the same name
				// string passed to GetSepcificAssemblyPath.
				if (!CheckSignature(assemblyLocation) || !CheckSignature(assemblyFile) || !CheckPk(DecryptString7C77222D(163, 7801739716942215824L, (byte)98)))
				{
					// Set once ShowTrialForm has returned; the terminating thread waits on it, so
					// it reads terminate only after the form's result has been stored.
					System.Threading.EventWaitHandle waitHanle = new ManualResetEvent(false);
					bool terminate = false;
					new Thread((ThreadStart)delegate
					{
						// The form runs through SyncInvoke from its own background thread, so this
						// worker does not wait for it; if the delegate never runs, the event is
						// never set.
						global::Devart.Shell.ServiceManager.SyncInvoke.Invoke(new D(delegate
						{
							terminate = ShowTrialForm(DecryptString7C77222D(163, 7801739716942215824L, (byte)98));
							waitHanle.Set();
						}
						), null);
					}
					) { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
					// A failed check leads to termination only for Visual Studio; for other IDE
					// types the form's result is not used.
					if (global::Devart.Shell.ServiceManager.Shell.IdeType == global::Devart.Shell.IdeType.VisualStudio)
					{
						new Thread((ThreadStart)delegate
						{
							// When terminate is true, the process ends right away; when false, it
							// waits 600000 ms (ten minutes) and then ends.
							waitHanle.WaitOne();
							if (!terminate)
							Thread.Sleep(600000);
							TerminateProcess();
						}
						) { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
					}
				}
			}
			finally
			{
				// Runs when the outer worker finishes, including on early return or exception,
				// even though the form and termination threads may still be running.
				checkIsRunning = false;
			}
		}
		) { Priority = ThreadPriority.BelowNormal, IsBackground = true }.Start();
	}

	/// <summary>
	/// Finds, by runtime-built names, a type with a parameterless static method and a static method
	/// taking (IntPtr, uint), then calls the second with the first one's result and 0. Each lookup
	/// is null-checked; if any step yields null, TerminateProcessByProcess is used instead.
	/// </summary>
	private static void TerminateProcess()
	{
		Type docDataType;
		// The type comes from the declared type of a named property on System.Type, not from
		// loading a type by name.
		docDataType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
		// A static method taking one string is called with a runtime-built name; a null result
		// skips straight to the fallback.
		object docData = docDataType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { DecryptString33DB9F71(108, 7944819783589487562L, 144) });
		if (docData != null)
		{
			Type kernel32Type = docDataType.GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552L), new Type[] { typeof(string) }).Invoke(docData, new object[] { DecryptStringB27BD708(223, 3359739016691459895L, 9, 440416669) }) as Type;
			if (kernel32Type != null)
			{
				var mi = kernel32Type.GetMethod(DecryptStringE0CDE459(201, -1192414573048725597L, 98));
				if (mi != null)
				{
					var processHandle = mi.Invoke(null, null);
					mi = kernel32Type.GetMethod(DecryptString82D517FD(127, 6378052950880896400L, 108), new Type[] { typeof(IntPtr), typeof(uint) });
					if (mi != null)
					{
						// The return skips the fallback, which is reached only when both methods
						// were found and the call did not throw.
						mi.Invoke(null, new object[] { processHandle, 0U });
						return;
					}
				}
			}
		}
		TerminateProcessByProcess();
	}

	/// <summary>
	/// Second route to the same end. It reads a named property of System.Type with typeof(Uri) as
	/// the target, then asks the value's runtime type for a type by a runtime-built name. It then
	/// calls a parameterless static method on that type and a parameterless instance method on the
	/// result. No step is null-checked, so a failed lookup surfaces as an exception.
	/// </summary>
	private static void TerminateProcessByProcess()
	{
		PropertyInfo fileProperty = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L));
		object uriValue = fileProperty.GetValue(typeof(Uri), null);
		Type processClass = (Type)uriValue.GetType().GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552L), new Type[] { typeof(string) }).Invoke(uriValue, new object[] { DecryptString5AF5627D(88, -8123259047414353264L, 68) });
		object processHandle = processClass.GetMethod(DecryptStringE0CDE459(201, -1192414573048725597L, 98)).Invoke(null, null);
		processClass.GetMethod(DecryptString62ABF885(0, 8027695256339271520L)).Invoke(processHandle, null);
	}

	/// <summary>
	/// Returns the bool result of a static method with parameters (string, bool, ref bool), called
	/// with the given path and true. Returns false whenever a type or method along the lookup chain
	/// is missing.
	/// </summary>
	private static bool CheckSignature(string assemblyName)
	{
		Type docDataType;
		docDataType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
		object docData = docDataType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { DecryptString33DB9F71(108, 7944819783589487562L, 144) });
		if (docData != null)
		{
			Type devService = docDataType.GetMethod(DecryptString9E7EC5DD(99, 4029279011728726552L), new Type[] { typeof(string) }).Invoke(docData, new object[] { DecryptStringB27BD708(223, 3359739016691459895L, 9, 440416669) }) as Type;
			if (devService != null)
			{
				MethodInfo mi = devService.GetMethod(DecryptStringC6B42755(223, 2774833997906847031L, 24, 438319489), new Type[] { typeof(string), typeof(bool), typeof(bool).MakeByRefType() });
				if (mi != null)
				{
					// The ref value is written back into the argument array, not into isValid, so
					// only the method's return value decides the result.
					bool isValid = false;
					return (bool)mi.Invoke(null, new object[] { assemblyName, true, isValid });
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Builds 8 bytes, one from key and seven from val, each XORed with a constant; bits 16 to 23
	/// of val are not used.
	/// </summary>
	private static byte[] DecryptBytes09AF7300EEC23701(byte key, long val)
	{
		return new List<byte>() { (byte)((val >> 32 ^ 36) & 0xFF), (byte)((val >> 56 ^ 142) & 0xFF), (byte)((val >> 48 ^ 98) & 0xFF), (byte)((val >> 40 ^ 26) & 0xFF), (byte)((val ^ 108) & 0xFF), (byte)((val >> 24 ^ 55) & 0xFF), (byte)((val >> 8 ^ 163) & 0xFF), (byte)(key ^ 48), }.ToArray();
	}

	/// <summary>
	/// Loads an assembly by name, gets its name object, and reads a byte array from a parameterless
	/// method on that object. It compares the array with the 8 bytes from
	/// DecryptBytes09AF7300EEC23701. Returns false on a null or empty array, a length other than 8,
	/// or any differing byte, and true only on an exact match.
	/// </summary>
	private static bool CheckPk(string assemblyName)
	{
		Type docDataType;
		docDataType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
		object docData = docDataType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyName });
		object asmName = docDataType.GetMethod(DecryptString01B6BED1(99, 4029279046088464920L), Type.EmptyTypes).Invoke(docData, null);
		byte[] runtimePk = asmName.GetType().GetMethod(DecryptStringE7CC7320(201, -1197764796562374749L, 98), Type.EmptyTypes).Invoke(asmName, null) as byte[];
		if (runtimePk == null || runtimePk.Length == 0)
		return false;
		// Rebuilt on each call from fixed arguments, so the expected value is always the same 8
		// bytes.
		byte[] expectedPk = DecryptBytes09AF7300EEC23701(49, 2382714462542337154L);
		if (expectedPk.Length != runtimePk.Length)
		return false;
		// Compares element by element and stops at the first difference.
		for (int i = 0; i < expectedPk.Length; i++)
		{
			if (expectedPk[i] != runtimePk[i])
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns a named string property of the object that a static one-string lookup returns for
	/// assemblyName. Any exception is swallowed and, like a null lookup result, yields
	/// string.Empty; a non-string or null property value comes back as null from the as cast.
	/// </summary>
	private static string GetSepcificAssemblyPath(string assemblyName)
	{
		try
		{
			Type assemblyNameType;
			assemblyNameType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
			object asmName = assemblyNameType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyName });
			if (asmName != null)
			return assemblyNameType.GetProperty(DecryptString2DE8988A(26, -2013242964422324681L)).GetValue(asmName, null) as string;
		}
		catch (Exception)
		{ }
		return string.Empty;
	}

	/// <summary>
	/// Searches the assembly's types for a marker base class, then a subclass of it, then a static
	/// method that takes an instance of that subclass. Returns whether that method's Guid result is
	/// non-empty, or true when any stage finds nothing.
	/// </summary>
	static bool ShowTrialForm(string assemblyFile)
	{
		Type assemblyNameType;
		assemblyNameType = typeof(Type).GetProperty(DecryptString7E38C658(26, -207291817265099212L)).PropertyType;
		object asmName = assemblyNameType.GetMethod(DecryptStringCE23F3F6(13, 7523292098073773920L), new Type[] { typeof(string) }).Invoke(null, new object[] { assemblyFile });
		Type[] types = assemblyNameType.GetMethod(DecryptStringBDFFE5F2(26, -1650394231651987907L), Type.EmptyTypes).Invoke(asmName, null) as Type[];
		uint binX = (uint)1235;
		uint binY = (uint)4058173169;
		// 1235 + 4058173169 = 4058174404, which fits in uint without wrapping; the marker field
		// must hold exactly this value.
		uint obj = (uint)(binX + binY);
		Type trialFormBaseClass = null;
		foreach (Type type in types)
		{
			FieldInfo testField = null;
			FieldInfo macArrayField = null;
			// Only non-public static fields are examined. A uint field equal to obj is one marker;
			// an object[] field counts only when its current value has exactly 4 elements.
			foreach (FieldInfo fieldInfo in type.FindMembers(MemberTypes.Field, BindingFlags.NonPublic | BindingFlags.Static, null, null))
			{
				// The FieldType test runs first, so the unboxing cast of GetValue's result is
				// valid.
				if (fieldInfo.FieldType == typeof(uint) && (uint)fieldInfo.GetValue(null) == obj)
				testField = fieldInfo;
				if (fieldInfo.FieldType == typeof(object[]))
				{
					object[] arrayValue = fieldInfo.GetValue(null) as object[];
					if (arrayValue != null && arrayValue.Length == 4)
					macArrayField = fieldInfo;
				}
			}
			// Both markers must be on the same type, and the first such type in array order wins.
			if (macArrayField != null && testField != null)
			{
				trialFormBaseClass = type;
				break;
			}
		}
		Type trialFormClass = null;
		if (trialFormBaseClass != null)
		{
			foreach (Type type in types)
			{
				// IsSubclassOf is true for indirect subclasses and false for the base itself; the
				// first derived type in array order is chosen.
				if (type.IsSubclassOf(trialFormBaseClass))
				{
					trialFormClass = type;
					break;
				}
			}
		}
		if (trialFormClass != null)
		{
			foreach (Type type in types)
			{
				foreach (MethodInfo methodInfo in type.FindMembers(MemberTypes.Method, BindingFlags.NonPublic | BindingFlags.Static, null, null))
				{
					// Matches any non-public static method on any type that returns Guid and takes
					// four parameters of types Guid, string, Guid and anything. The fourth
					// parameter's type is not checked, and the first match is invoked.
					if (methodInfo.ReturnParameter.ParameterType == typeof(Guid))
					{
						ParameterInfo[] parameters = methodInfo.GetParameters();
						// Activator.CreateInstance needs a public parameterless constructor on the
						// subclass; the result is true only when the returned Guid differs from
						// Guid.Empty.
						if (parameters != null && parameters.Length == 4 && parameters[0].ParameterType == typeof(Guid) && parameters[1].ParameterType == typeof(string) && parameters[2].ParameterType == typeof(Guid))
						return ((Guid)methodInfo.Invoke(null, new object[] { Guid.Empty, string.Empty, Guid.Empty, Activator.CreateInstance(trialFormClass) })) != Guid.Empty;
					}
				}
			}
		}
		// Reached when no marker type, no subclass or no matching method was found.
		return true;
	}
}
