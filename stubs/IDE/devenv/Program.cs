// Stand-in for the IDE's devenv.exe: it does no IDE work, it only reports what it was asked to do.
class Program
{
    static void Main(string[] args)
    {
        System.Console.WriteLine("devenv stand-in ran: " + string.Join(" ", args));
    }
}
