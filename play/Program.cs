// The start: builds the game's scene and plays it from one command a line on standard input.
using System;

// The leaderboard server's address, this machine's stand-in unless the variable names another.
GameManager.SERVER_IP = Environment.GetEnvironmentVariable("LEADERBOARD_SERVER") ?? "http://127.0.0.1:9000/";
var session = new Session();
Console.Write(session.Screen());
for (string line; (line = Console.ReadLine()) != null;)
    Console.Write(session.Run(line));
