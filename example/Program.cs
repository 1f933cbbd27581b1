// The host example: starts the game's scene on the engine stand-in and plays it from standard
// input, one command a line, printing the screen after each (see README).
using System;
using UnityEngine;

Host.LoadScene();
Engine.RunFrame();
Console.Write(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null && Host.Run(line))
    Console.Write(Host.Screen());
if (line == null) Engine.Quit();
Console.WriteLine("scene destroyed");
Console.Write(Host.Screen());
