// Starts the app as the Android head would, then reads the user's commands, one a line, from standard
// input and prints the page after each. The app's own log goes to standard error.
using System;
using ZentaVia.Example;

var screen = Console.Out;
Console.SetOut(Console.Error);
var phone = new Phone();
screen.WriteLine(phone.Screen());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    if (line.Trim().Length == 0)
        continue;
    screen.WriteLine("> " + line.Trim());
    screen.WriteLine(phone.Do(line));
}
