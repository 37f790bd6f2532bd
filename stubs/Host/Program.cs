// The phone host: starts App and runs its text screen until "quit".
Host.Phone.Start();
new Host.Screen().Run();
