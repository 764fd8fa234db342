// Stand-in for Xamarin.Android's Java.Lang and Java.IO types: the root object of Android objects, threads and files.
using System;
using System.IO;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Root of the Android objects; the handle is only a token here.</summary>
    public class Object : IDisposable
    {
        private static long _nextHandle;

        public Object()
        {
            Handle = new IntPtr(System.Threading.Interlocked.Increment(ref _nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Handle = IntPtr.Zero;
        }
    }

    public interface ICharSequence
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public override string ToString() => _value;
    }

    /// <summary>A thread running a delegate; Run calls it on the current thread, Start on a new one.</summary>
    public class Thread : Object
    {
        private readonly Action _action;

        public Thread(Action action)
        {
            _action = action;
        }

        public virtual void Run() => _action?.Invoke();

        public void Start() => new System.Threading.Thread(Run) { IsBackground = true }.Start();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }

        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool IsDirectory => Directory.Exists(Path);
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            return false;
        }

        public bool Mkdirs()
        {
            Directory.CreateDirectory(Path);
            return true;
        }

        public override string ToString() => Path;
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
