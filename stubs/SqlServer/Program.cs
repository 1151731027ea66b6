// Stand-in for Microsoft SQL Server's sqlcmd: runs T-SQL script files into a database file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>mono SqlServerStandIn.exe -d &lt;sqlite-db-file&gt; -i &lt;file.sql&gt; [&lt;file.sql&gt; ...]</summary>
    internal static class Program
    {
        /// <summary>
        /// A GO with a count, such as GO 5, does not match this pattern and stays in the batch
        /// text, unlike sqlcmd, which runs the batch that many times.
        /// </summary>
        static readonly Regex Go = new Regex(@"^\s*GO\s*(?:--.*)?$", RegexOptions.IgnoreCase);

        static int Main(string[] args)
        {
            string db = null;
            var files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-d" && i + 1 < args.Length) db = args[++i];
                else if (args[i] == "-i") { while (i + 1 < args.Length && !args[i + 1].StartsWith("-")) files.Add(args[++i]); }
                else { Console.Error.WriteLine("Unknown argument: " + args[i]); return Usage(); }
            }
            if (db == null || files.Count == 0) return Usage();
            using (var conn = new StandInConnection("Data Source=" + db))
            {
                conn.Open();
                foreach (var file in files)
                {
                    foreach (var batch in Batches(File.ReadAllText(file, Encoding.UTF8)))
                    {
                        try
                        {
                            if (batch.Value.Trim().Length > 0)
                                using (var cmd = conn.CreateCommand())
                                {
                                    cmd.CommandText = batch.Value;
                                    cmd.ExecuteNonQuery();
                                }
                        }
                        catch (StandInException e)
                        {
                            Console.Error.WriteLine(file + ": batch starting at line " + batch.Key + ": " + e.Message);
                            // Exits at the first failing batch, while sqlcmd without -b prints the
                            // error and goes on to the next batch.
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: mono SqlServerStandIn.exe -d <sqlite-db-file> -i <file.sql> [<file.sql> ...]");
            return 2;
        }

        /// <summary>Splits a script on lines that are just GO; each batch with its first line number.</summary>
        internal static IEnumerable<KeyValuePair<int, string>> Batches(string text)
        {
            var sb = new StringBuilder();
            int start = 1, n = 0;
            foreach (var l in text.Replace("\r\n", "\n").Split('\n'))
            {
                n++;
                if (Go.IsMatch(l))
                {
                    yield return new KeyValuePair<int, string>(start, sb.ToString());
                    sb.Clear();
                    start = n + 1;
                }
                else sb.Append(l).Append('\n');
            }
            yield return new KeyValuePair<int, string>(start, sb.ToString());
        }
    }
}
