// Starts the app in the stand-in phone: `dotnet run --project stubs/Host -- Android` (or iOS), then
// one command a line on standard input; an empty line shows the page again.
var phone = new Host.Phone(args.Length > 0 ? args[0] : "Android");
Console.Write(phone.Send(""));
string? line;
while ((line = Console.ReadLine()) != null && line != "quit")
{
    try
    {
        Console.Write(phone.Send(line));
    }
    catch (Exception ex)
    {
        Console.WriteLine("the app crashed: " + ex);
        return 1;
    }
}
return 0;
