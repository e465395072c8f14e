// The start: plays the engine's part for the game's scripts. It opens the BlackJack scene, reads one
// command a line, runs 3 s of frames after each, prints the screen, and closes the scene at the end.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Engine.sceneLoader = Scenes.Load;
Screen.height = 600;
SceneManager.LoadScene(Scenes.BlackJack);
Scenes.Run(0.05f);
Console.Write(Engine.Render());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Scenes.Command(line);
    Scenes.Run(3);
    Console.Write(Engine.Render());
}
Engine.Clear();
