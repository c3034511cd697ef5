using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program as the start joins it, in a fresh copy of the game, the stand-ins and the
/// start (their static state is the program's state, so every session begins as a new process
/// would), with its own save folder; its runs follow each other as levels of one program do. Output
/// holds what the start printed; Get and Set reach a static field.
/// </summary>
public sealed class Session : IDisposable
{
    private readonly AssemblyLoadContext _context;
    private readonly Assembly _run;

    public Session()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        _context = new Context();
        _run = _context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Run.dll"));
    }

    public string DataPath { get; }

    public string Output { get; private set; } = string.Empty;

    /// <summary>
    /// Runs the start with these options (split at spaces) and keeps what it printed.
    /// </summary>
    public string Run(string options)
    {
        var output = new StringWriter();
        using (_context.EnterContextualReflection())
        {
            _run.GetType("Program").GetMethod("Run").Invoke(null, new object[] { options.Split(' '), output });
        }
        Output = output.ToString();
        return Output;
    }

    /// <summary>
    /// Writes a map file (the start's format, see the README) into the session's folder; returns its path.
    /// </summary>
    public string Map(params string[] lines)
    {
        Directory.CreateDirectory(DataPath);
        string path = Path.Combine(DataPath, "test.map");
        File.WriteAllLines(path, lines);
        return path;
    }

    /// <summary>
    /// A static field of the game or the stand-ins, e.g. "MainGameScript2._score".
    /// </summary>
    public object Get(string typeAndMember)
    {
        return Field(typeAndMember).GetValue(null);
    }

    /// <summary>
    /// Sets a static field before a run, as an earlier level of the program would have left it.
    /// </summary>
    public void Set(string typeAndMember, object value)
    {
        Field(typeAndMember).SetValue(null, value);
    }

    private FieldInfo Field(string typeAndMember)
    {
        int dot = typeAndMember.LastIndexOf('.');
        Type type = new[] { "Game", "Stubs" }.Select(n => _context.LoadFromAssemblyName(new AssemblyName(n)).GetType(typeAndMember.Substring(0, dot))).First(t => t != null);
        return type.GetField(typeAndMember.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
    }

    /// <summary>
    /// Loads its own copy of the program's assemblies and of the save formatter (its type cache would
    /// hand one session's save types to the next); the framework's come from the default context.
    /// </summary>
    private sealed class Context : AssemblyLoadContext
    {
        public Context() : base("session", true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            bool own = name.Name == "Game" || name.Name == "Stubs" || name.Name == "System.Runtime.Serialization.Formatters";
            return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    public void Dispose()
    {
        _context.Unload();
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }
}
