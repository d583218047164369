// The phone stand-in's program: starts the app on the Phone (see Phone.cs), with the phone's storage in .phone/ of
// the current folder, and takes the user's commands from standard input, one a line, until it ends.
using System;
using Sydanix.Device;

using (var phone = new Phone(".phone"))
{
    Console.WriteLine(Phone.Help);
    Console.Write(phone.Start());
    string line;
    while ((line = Console.ReadLine()) != null)
        Console.Write(phone.Run(line));
}
