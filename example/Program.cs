// The start: builds the demo scene, then runs one typed command a line until quit or the end of input.
using System;
using BigOS.Example;
using UnityEngine;

DemoScene.Register();
Host.Load(DemoScene.Name);
Console.WriteLine(Commands.Usage);
string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line))
{
}
