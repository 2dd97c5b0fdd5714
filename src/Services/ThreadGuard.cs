using System.Threading;

namespace WeldaLio.Services
{
    /// <summary>
    /// Runs one job on a background STA thread and tells whether it still runs; also used as a
    /// lock object.
    /// </summary>
    public sealed class ThreadGuard
    {
        private Thread _thread;

        public void Lock(ThreadStart start)
        {
            var thread = new Thread(start);
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            _thread = thread;
            thread.Start();
        }

        public bool IsLocked()
        {
            Thread thread = _thread;
            return thread != null && thread.IsAlive;
        }
    }
}
