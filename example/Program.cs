// The start: does the engine's part for the game's scripts (Game.cs) and reads typed commands, one a line.
Game.Load();
for (string line; (line = System.Console.ReadLine()) != null;)
	Game.Run(line);
