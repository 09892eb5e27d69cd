// Replaces the app's servers (a stand-in for them): starts the service where --urls says.
JalvaTor.Service.ServiceApp.Create(args).Run();
