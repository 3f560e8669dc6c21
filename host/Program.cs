using System;

/// <summary>
/// The start: `dotnet run --project host`, then one command a line on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!host.Execute(line)) break;
        }
    }
}
