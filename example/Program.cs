// The start: reads one command a line and prints what the screen shows after it, until the input
// ends or the game quits.
using System;
using UnityEngine;

bool salir = false;
Application.quitting += () => salir = true;
string linea;
while (!salir && (linea = Console.ReadLine()) != null)
{
    if (linea.Trim() == "")
        continue;
    Console.WriteLine(Juego.Ejecutar(linea) ? Juego.Estado() : "can't read: " + linea);
}
