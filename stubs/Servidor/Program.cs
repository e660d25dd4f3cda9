// Starts the REST server stand-in; it listens on http://localhost:54591 unless given --urls.
using QuaneTo.Servidor;

var app = ServidorRest.Criar(args);
if (!args.Contains("--urls"))
    app.Urls.Add("http://localhost:54591");
app.Run();
