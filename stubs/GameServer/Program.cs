// Starts the game's server stand-in: dotnet run --project stubs/GameServer -- PLAYERS_FILE
// It listens on 127.0.0.1, port 3901 unless the setting SERVER_PORT names another.
using System;
using Microsoft.Extensions.Hosting;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: GameServer PLAYERS_FILE");
            Environment.Exit(2);
        }
        string port = Environment.GetEnvironmentVariable("SERVER_PORT");
        var app = TGame_Server.Start(args[0], string.IsNullOrEmpty(port) ? 3901 : int.Parse(port));
        Console.WriteLine("listening on " + string.Join(" ", app.Urls));
        app.WaitForShutdown();
    }
}
