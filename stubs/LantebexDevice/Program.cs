// Stand-in for a locator unit (VM-510, VM-585, VM-880, i810, VM5x0, VM710) on its USB serial
// line. It is not the unit's firmware: it plays the unit's side of the line protocol on the
// device end of a socat pseudo-terminal pair, keeping the values of a profile file, storing
// writes, answering reads from what is stored, restoring the profile on the preset and reset
// commands, storing files sent to it and serving files asked for.
//
// LantebexDevice.exe <profile file> <device end of the pty> <files folder> [software revision]
//
// Profile lines: "info <id> <value>" (read-only; answered at reply index 3),
// "set <id>[,<key>] <value>" (a setting: read with "0[,key]", written with "1[,key],value"),
// "select <id> <v1>,<v2>,..." (a setting whose write moves the chosen value to the front),
// "reset <id>" (restores the profile), "log <id> <text>" (answers status 1 and serves <text>,
// '|' for a line break, on the next file request).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Zennotia.Stubs
{
    static class LantebexDevice
    {
        static string[] profile;
        static string revision;
        static Dictionary<string, string> values;
        static HashSet<string> infos, selects, resets;
        static Dictionary<string, string> logs;
        static string armedLog;
        static Stream line;
        static string filesDir;

        static int Main(string[] args)
        {
            profile = File.ReadAllLines(args[0]);
            filesDir = args[2];
            revision = args.Length > 3 ? args[3] : null;
            Directory.CreateDirectory(filesDir);
            Restore();
            line = new FileStream(args[1], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            string text;
            while ((text = ReadLine()) != null)
            {
                string[] f = text.Split(',');
                if (f[0] == "CMD" && f.Length >= 2) Command(f[1], text.Substring(Math.Min(text.Length, f[1].Length + 5)));
                else if (f[0] == "PUT" && f.Length == 3) Receive(f[1], int.Parse(f[2]));
                else if (f[0] == "GET" && f.Length == 2) Send(f[1]);
            }
            return 0;
        }

        static void Restore()
        {
            values = new Dictionary<string, string>();
            infos = new HashSet<string>(); selects = new HashSet<string>(); resets = new HashSet<string>();
            logs = new Dictionary<string, string>();
            foreach (string entry in profile)
            {
                string[] p = entry.Trim().Split(new[] { ' ' }, 3);
                if (p.Length < 2 || p[0].StartsWith("#")) continue;
                string value = p.Length > 2 ? p[2] : "";
                switch (p[0])
                {
                    case "info": infos.Add(p[1]); values[p[1]] = value; break;
                    case "set": values[p[1]] = value; break;
                    case "select": selects.Add(p[1]); values[p[1]] = value; break;
                    case "reset": resets.Add(p[1]); break;
                    case "log": logs[p[1]] = value.Replace("|", "\r\n"); break;
                }
            }
            if (revision != null) values["1001"] = revision;
        }

        static void Command(string id, string parameters)
        {
            string[] p = parameters.Length == 0 ? new string[0] : parameters.Split(',');
            string reply;
            if (resets.Contains(id))
            {
                Restore();
                reply = "0";
            }
            else if (logs.ContainsKey(id))
            {
                armedLog = logs[id];
                reply = "1";
            }
            else if (p.Length == 0)
            {
                string value;
                if (!values.TryGetValue(id, out value)) reply = "0";
                else reply = infos.Contains(id) ? "0," + value : "0,0," + value;
            }
            else if (p[0] == "1" && p.Length >= 2 && infos.Contains(id))
            {
                reply = "3";
            }
            else if (p[0] == "1" && p.Length >= 2)
            {
                string key = p.Length == 2 ? id : id + "," + string.Join(",", p.Skip(1).Take(p.Length - 2));
                string value = p[p.Length - 1];
                string current;
                if (selects.Contains(key) && values.TryGetValue(key, out current))
                    value = string.Join(",", new[] { value }.Concat(current.Split(',').Where(v => v != value)));
                values[key] = value;
                reply = "0," + parameters;
            }
            else if (p[0] == "0")
            {
                string key = p.Length == 1 ? id : id + "," + string.Join(",", p.Skip(1));
                string value;
                reply = values.TryGetValue(key, out value) ? "0," + parameters + "," + value : "0," + parameters;
            }
            else
            {
                // A single other parameter reads the value stored under it, else is echoed.
                string value;
                reply = p.Length == 1 && values.TryGetValue(id + "," + p[0], out value) ? "0," + p[0] + "," + value : "0," + parameters;
            }
            WriteLine("RSP," + id + "," + reply);
        }

        static void Receive(string name, int count)
        {
            byte[] data = new byte[count];
            for (int got = 0; got < count; )
            {
                int n = line.Read(data, got, count - got);
                if (n <= 0) return;
                got += n;
            }
            File.WriteAllBytes(Path.Combine(filesDir, Path.GetFileName(name)), data);
            WriteLine("RSP,PUT,0");
        }

        static void Send(string name)
        {
            string path = Path.Combine(filesDir, Path.GetFileName(name));
            byte[] data;
            if (armedLog != null) { data = Encoding.ASCII.GetBytes(armedLog); armedLog = null; }
            else if (File.Exists(path)) data = File.ReadAllBytes(path);
            else { WriteLine("RSP,GET,2"); return; }
            WriteLine("DAT," + name + "," + data.Length);
            line.Write(data, 0, data.Length);
            line.Flush();
        }

        static string ReadLine()
        {
            StringBuilder text = new StringBuilder();
            int b;
            while ((b = line.ReadByte()) != -1)
            {
                if (b == '\n') return text.ToString().TrimEnd('\r');
                text.Append((char)b);
            }
            return null;
        }

        static void WriteLine(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text + "\r\n");
            line.Write(bytes, 0, bytes.Length);
            line.Flush();
        }
    }
}
