// Stands in for the GNSS receiver (an MB2 board, part number 106960-31 = TDC650) on the far end of
// the app's serial port: answers the $PASH commands of the receiver library and of the file
// transfer from its own state (identity, options, alarms, drive 0, firmware).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GnssReceiver
{
    public class Receiver : IDisposable
    {
        public const string DefaultPort = "/dev/ttyHSL1";
        private const string BlockHeader = "$PASHS,FIL,WRT,DAT,";

        public string Name = "MB2", PartNumber = "106960-31", SerialNumber = "5740R00456";
        public string Firmware = "5.44", Boot = "1.02", HardwareId = "3F2A9C0417B6E85D";
        public DateTime FirmwareDate = new DateTime(2023, 5, 12), Expiration = new DateTime(2026, 12, 31);
        // Installed options: ID, name, unlock code. A key sent to the receiver is never checked.
        public readonly List<string[]> Options = new List<string[]> { new[] { "K", "RTK", "7QF2M9XKD4L8P" }, new[] { "F", "FAST OUTPUT", "3HT8ZC5WN1RJB" } };
        public readonly Dictionary<string, MemoryStream> Drive = new Dictionary<string, MemoryStream>();
        public long DriveSize = 2000000000;
        public TimeSpan RebootTime = TimeSpan.FromSeconds(30);
        public TextWriter Log = TextWriter.Null;

        private readonly Dictionary<string, DateTime> fileTimes = new Dictionary<string, DateTime>();
        private readonly List<string> alarms = new List<string>();
        private int baudCode = 9;
        private string writeFile;
        private DateTime rebootEnd = DateTime.MinValue;
        private string upgradeFile;
        private SerialLine line;
        private Thread worker;
        private volatile bool stopping;

        public void Start(string portPath)
        {
            line = new SerialLine(portPath);
            worker = new Thread(Run) { IsBackground = true, Name = "Receiver" };
            worker.Start();
        }

        public void Dispose()
        {
            stopping = true;
            worker?.Join();
            line?.Dispose();
        }

        private void Run()
        {
            var chunk = new byte[65536];
            var pending = new List<byte>();
            while (!stopping)
            {
                int count = line.Read(chunk, 100);
                if (rebootEnd != DateTime.MinValue)
                {
                    // Rebooting: deaf until the new firmware runs.
                    pending.Clear();
                    if (DateTime.Now < rebootEnd) continue;
                    FinishUpgrade();
                }
                pending.AddRange(chunk.Take(count));
                byte[] command;
                while (rebootEnd == DateTime.MinValue && (command = TakeCommand(pending)) != null)
                {
                    string reply;
                    try { reply = Answer(command); }
                    catch (Exception) { reply = Nak(); }
                    if (reply.Length == 0) continue;
                    Thread.Sleep(30);
                    line.Write(Encoding.Latin1.GetBytes(reply));
                }
            }
        }

        // One text line up to LF, or one binary write block (header, 2+1+4 bytes, data, sum, CR LF).
        private static byte[] TakeCommand(List<byte> pending)
        {
            int start = pending.IndexOf((byte)'$');
            pending.RemoveRange(0, start < 0 ? pending.Count : start);
            int length;
            string head = Encoding.ASCII.GetString(pending.Take(BlockHeader.Length).ToArray());
            if (head == BlockHeader)
                length = pending.Count < 21 ? int.MaxValue : pending[19] * 256 + pending[20] + 29;
            else if (BlockHeader.StartsWith(head))
                length = int.MaxValue;
            else
                length = pending.IndexOf((byte)'\n') + 1;
            if (length <= 0 || length > pending.Count) return null;
            byte[] command = pending.Take(length).ToArray();
            pending.RemoveRange(0, length);
            return command;
        }

        private string Answer(byte[] command)
        {
            if (Encoding.ASCII.GetString(command, 0, Math.Min(command.Length, BlockHeader.Length)) == BlockHeader)
                return WriteBlock(command);
            string text = Encoding.Latin1.GetString(command).TrimEnd('\r', '\n');
            Log.WriteLine("> " + text);
            string[] f = Regex.Replace(text, @"\*[0-9A-Fa-f]{2}$", "").Split(',');
            string sub = f.Length > 2 ? f[2] : "";
            switch (f[0] + "," + (f.Length > 1 ? f[1] : ""))
            {
                case "$PASHQ,RID":
                    return Sentence(string.Join(",", "PASHR,RID", Name, Firmware, PartNumber, FirmwareDate.ToString("ddMMyyyy"),
                        Expiration.ToString("ddMMyyyy"), Boot, SerialNumber));
                case "$PASHQ,PRT":
                    return Sentence("PASHR,PRT,A," + baudCode);
                case "$PASHS,PRT":
                    baudCode = int.Parse(f[3]);
                    return Ack();
                case "$PASHS,OUT":
                    return Ack();
                case "$PASHS,RST":
                    baudCode = 9;
                    return Ack();
                case "$PASHQ,VERSION":
                    return string.Format("FIRMWARE VERSION: {0} {1:dd/MM/yyyy}\r\nWARRANTY EXPIRATION: {2:dd/MM/yyyy}\r\nBOOT: {3}\r\n", Firmware, FirmwareDate, Expiration, Boot);
                case "$PASHQ,OPTION":
                    return Sentence("PASHR,OPTION,0,SERIAL NUMBER," + SerialNumber) + string.Concat(Options.Select(o => Sentence("PASHR,OPTION," + string.Join(",", o))));
                case "$PASHQ,TST" when sub == "HID":
                    return Sentence("PASHR,TST,HID," + HardwareId);
                case "$PASHQ,OPT" when sub == "CHK":
                    return Sentence(string.Format("PASHR,OPT,CHK,{0},UNKNOWN,0", f[3]));
                case "$PASHS,OPTION":
                    Alarm(120, "OPTION CODE REFUSED");
                    return Ack();
                case "$PASHS,ALR" when sub == "ACK":
                    alarms.Clear();
                    return Ack();
                case "$PASHQ,ALR":
                    return alarms.Count == 0 ? Sentence("PASHR,ALR,NONE") : string.Concat(alarms.Select(Sentence));
                case "$PASHS,RDP" when sub == "ON":
                    return Ack();
                case "$PASHQ,RDP" when sub == "PAR":
                    // The default part number has no radio.
                    return Sentence("PASHR,RDP,PAR,D,NONE,OFF,,");
                case "$PASHQ,FIL" when sub == "STS":
                    return Sentence(string.Format("PASHR,FIL,STS,0,{0},{1}", DriveSize, DriveSize - Drive.Values.Sum(file => file.Length)));
                case "$PASHQ,FIL" when sub == "LST":
                    return Drive.Count == 0 ? Sentence("PASHR,FIL,LST,0,0") : string.Concat(Drive.Keys.Select((name, i) => Sentence(string.Format(
                        "PASHR,FIL,LST,{0},{1},{2},{3},{4:ddMMyyyy},{4:HHmmss}", Drive.Count, Drive.Count - 1 - i, name, Drive[name].Length, fileTimes[name]))));
                case "$PASHS,FIL" when sub == "DEL":
                    return DeleteFiles(f[5].Trim('"'));
                case "$PASHS,FIL" when sub == "WRT" && f[3] == "OPN":
                    writeFile = f[5];
                    if (f[6] == "0" || !Drive.ContainsKey(writeFile)) Store(writeFile, new MemoryStream());
                    return Sentence("PASHR,FIL,WRT,0");
                case "$PASHS,FIL" when sub == "GET":
                    return GetBlock(f[3], long.Parse(f[5]), int.Parse(f[6]));
                case "$PASHS,UPL" when sub == "PAR":
                    return Ack();
                case "$PASHS,UPL" when sub == "UPG":
                    return Upgrade(f.Length > 3 ? f[3] : "");
            }
            return Nak();
        }

        protected virtual string Sentence(string body)
        {
            byte sum = 0;
            foreach (char c in body) sum ^= (byte)c;
            return "$" + body + "*" + sum.ToString("X2") + "\r\n";
        }

        private string Ack() { return Sentence("PASHR,ACK"); }

        private string Nak() { return Sentence("PASHR,NAK"); }

        private void Alarm(int code, string text)
        {
            alarms.Add(string.Format("PASHR,ALR,{0},1,1,{1:ddMMyyyy},{1:HHmmss},{2}", code, DateTime.Now, text));
        }

        private void Store(string name, MemoryStream data)
        {
            Drive[name] = data;
            fileTimes[name] = DateTime.Now;
        }

        // A pattern that matches nothing is no error; a missing named file is (alarm 105).
        private string DeleteFiles(string pattern)
        {
            var regex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$");
            var names = Drive.Keys.Where(name => regex.IsMatch(name)).ToList();
            if (names.Count == 0 && !pattern.Contains('*'))
            {
                Alarm(105, "FILE DELETION FAILED");
                return Nak();
            }
            names.ForEach(name => Drive.Remove(name));
            return Ack();
        }

        // Length (2 B), flag (0 = last block), offset (4 B), data, sum of those bytes, CR LF.
        private string WriteBlock(byte[] block)
        {
            int length = block[19] * 256 + block[20];
            long offset = (long)block[22] << 24 | (long)block[23] << 16 | (long)block[24] << 8 | block[25];
            byte sum = 0;
            for (int i = 19; i < 26 + length; i++) sum += block[i];
            Log.WriteLine(string.Format("> FIL,WRT,DAT {0} bytes at {1}", length, offset));
            if (writeFile == null || sum != block[26 + length] || offset != Drive[writeFile].Length)
                return Sentence("PASHR,FIL,WRT,1");
            Drive[writeFile].Write(block, 26, length);
            fileTimes[writeFile] = DateTime.Now;
            if (block[21] == 0) writeFile = null;
            return Sentence("PASHR,FIL,WRT,0");
        }

        // ACK, then $PASHR,FIL,GET, length (2 B), flags (1 = more follows), position (4 B), data, sum.
        private string GetBlock(string name, long position, int size)
        {
            if (!Drive.ContainsKey(name) || position > Drive[name].Length) return Nak();
            byte[] file = Drive[name].ToArray();
            int length = (int)Math.Min(size, file.Length - position);
            var frame = new List<byte> { (byte)(length >> 8), (byte)length, (byte)(position + length < file.Length ? 1 : 0),
                (byte)(position >> 24), (byte)(position >> 16), (byte)(position >> 8), (byte)position };
            frame.AddRange(file.Skip((int)position).Take(length));
            frame.Add((byte)frame.Aggregate(0, (total, b) => total + b));
            return Ack() + "$PASHR,FIL,GET," + Encoding.Latin1.GetString(frame.ToArray()) + "\r\n";
        }

        // The reboot notice follows the ACK at once; the receiver is then deaf until it has rebooted.
        private string Upgrade(string name)
        {
            if (!Drive.ContainsKey(name)) return Ack() + Sentence("PASHR,UPL,FAIL");
            upgradeFile = name;
            rebootEnd = DateTime.Now + RebootTime;
            return Ack() + Sentence("PASHR,UPL,REBOOT," + name);
        }

        // The version in the file name (mb2_5.45.tar gives 5.45) becomes the running firmware.
        private void FinishUpgrade()
        {
            rebootEnd = DateTime.MinValue;
            baudCode = 9;
            Match version = Regex.Match(upgradeFile, @"\d+\.\d+(\.\d+)?");
            string log = string.Format("{0:dd/MM/yyyy HH:mm:ss} Upgrade {1} from {2}: ", DateTime.Now, upgradeFile, Firmware);
            if (version.Success)
            {
                Firmware = version.Value;
                FirmwareDate = DateTime.Today;
                log += "done, running " + Firmware;
            }
            else
            {
                Alarm(104, "UPGRADE FAILED");
                log += "failed, no version in the file name";
            }
            Store("uploading.log", new MemoryStream(Encoding.ASCII.GetBytes(log + "\r\n")));
            Log.WriteLine(log);
        }
    }
}
