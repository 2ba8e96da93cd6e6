// Starts the game and reads one command a line until quit, end of input, or the game's Exit button:
// wait S | tap [X Y] | swipe X1 Y1 X2 Y2 | key ACTION | press PATH | release PATH | select PATH INDEX
// | drag PATH DY | enter AREA OTHER | exit AREA OTHER | signal PATH NAME | tree | get PATH|CLASS MEMBER
var game = new Game();
while (game.Running && System.Console.ReadLine() is { } line) game.Run(line);
