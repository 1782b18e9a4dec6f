using System;
using StandIn;

// Builds the scene, then runs it on the commands typed on standard input (see README).
Scene.Build();
Player.Run(Console.In);
