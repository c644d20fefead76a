// The start: builds the game's scene and plays it from one command a line on standard input.
using System;

var session = new Session();
Console.Write(session.Screen());
for (string line; (line = Console.ReadLine()) != null;)
    Console.Write(session.Run(line));
