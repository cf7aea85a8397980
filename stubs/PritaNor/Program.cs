// Stand-in for the PritaNor suite's programs, which are outside code that this project does not
// hold. The setup's build packs this one program under every program name the install writes.
// Started, it prints its own file name followed by its arguments, and appends the same line to
// launch.log beside itself. The real suite's programs take its place.
using System;
using System.IO;
using System.Reflection;

namespace PritaNor.StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            string self = Assembly.GetEntryAssembly().Location;
            string line = Path.GetFileName(self) + (args.Length > 0 ? " " + string.Join(" ", args) : "");
            Console.WriteLine(line);
            File.AppendAllText(Path.Combine(Path.GetDirectoryName(self), "launch.log"), line + Environment.NewLine);
        }
    }
}
