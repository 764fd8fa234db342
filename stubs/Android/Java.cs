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

    /// <summary>A thread running a delegate; Run calls it on the current thread, Start on a new one.</summary>
    public class Thread : Object
    {
        private readonly Action _action;

        public Thread(Action action)
        {
            _action = action;
        }

        public virtual void Run() => _action?.Invoke();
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

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public override string ToString() => Path;
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
