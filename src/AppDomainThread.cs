/*
 * Runs an executable assembly on its own worker thread inside a newly created application domain,
 * and reports any failure back to the caller. Start creates the thread, which runs Invoke. Invoke
 * builds the domain from the given setup, executes the assembly with the stored arguments, unloads
 * the domain and keeps any failure in a field shared with Join. Join waits for that thread and
 * rethrows the kept failure. Start and Join take the same mutex, so they never overlap. Subclasses
 * choose the apartment state and wrap failures into their own exception types.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Policy;
using System.Threading;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    public abstract class AppDomainThread : IDisposable
    {
        /// <summary>
        /// Serialises Start and Join; it is owned by whichever thread is inside one of them.
        /// </summary>
        Mutex mutex;
        Thread thread;
        /// <summary>
        /// Written by the worker thread in Invoke and read by Join once the thread has ended; null
        /// means the last run succeeded.
        /// </summary>
        NlsException exception;

        AppDomainSetup setup;
        AppDomain domain;
        string executable;
        string[] arguments;

        protected AppDomainThread(AppDomainSetup setup, string executable, string[] arguments)
        {
            if (setup == null || executable == null)
            {
                throw new ArgumentNullException();
            }

            this.mutex = new Mutex();
            this.thread = null;
            this.exception = null;

            this.setup = setup;
            // This changes the caller's setup object: an executable named tool.exe gets
            // tool.exe.config as its configuration file.
            this.setup.ConfigurationFile = executable + ".config";

            this.domain = null;
            this.executable = executable;
            // A null argument list becomes an empty array, so ExecuteAssembly and Concatenate
            // always receive an array.
            this.arguments = arguments == null ? new string[0] : arguments;
        }

        protected abstract ApartmentState ApartmentState
        {
            get;
        }

        protected abstract NlsException CreateInvocationException(string path, string arguments, SystemException inner);

        protected abstract NlsException CreateInvocationException(string path, string arguments, NlsException inner);

        public void Dispose()
        {
            // Only the mutex is released; a running worker thread is neither joined nor stopped.
            mutex.Close();
        }

        public void Start()
        {
            mutex.WaitOne();
            try
            {
                // A second Start while a thread is recorded does nothing, even if that thread has
                // already finished; only Join clears the field.
                if (thread != null)
                {
                    return;
                }

                thread = new Thread(new ThreadStart(Invoke));
                // The apartment state has to be set before the thread starts.
                thread.SetApartmentState(ApartmentState);
                try
                {
                    thread.Start();
                }
                catch
                {
                    // Clearing the field when the start fails lets a later Start try again instead
                    // of being ignored.
                    thread = null;
                    throw;
                }
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        public void Join()
        {
            // The mutex is held for the whole wait, so a Start from another thread blocks until
            // the executable finishes.
            mutex.WaitOne();
            try
            {
                if (thread == null)
                {
                    return;
                }

                try
                {
                    // A ThreadStateException from Join is swallowed; the finally block still
                    // clears the thread and reports the stored failure.
                    thread.Join();
                }
                catch (ThreadStateException) { }
                finally
                {
                    thread = null;

                    // The stored failure is rethrown but not cleared here; it is reset only when
                    // Invoke next runs.
                    if (exception != null)
                    {
                        throw exception;
                    }
                }
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        protected virtual Evidence CreateEvidence()
        {
            // Copies the evidence of the calling domain; Invoke asks for a fresh copy twice, once
            // for the new domain and once for the executed assembly.
            return new Evidence(AppDomain.CurrentDomain.Evidence);
        }

        protected static string[] CreateSubarray(string[] array, int index)
        {
            // Keeps the elements from index to the end: a four-element array with index 1 yields
            // three elements. An index above the length gives a negative size, and the allocation
            // throws.
            string[] subarray = new String[array.Length - index];
            Array.Copy(array, index, subarray, 0, subarray.Length);
            return subarray;
        }


        void Invoke()
        {
            // Cleared first, so a failure from an earlier run is not reported for this one.
            exception = null;
            try
            {
                domain = AppDomain.CreateDomain(setup.ApplicationName, CreateEvidence(), setup);
                try
                {
                    try
                    {
                        // Runs the executable's entry point on this worker thread and returns when
                        // it does; the path is the executable resolved against the setup's
                        // application base.
                        domain.ExecuteAssembly(Path.Combine(setup.ApplicationBase, executable), CreateEvidence(), arguments);
                    }
                    catch (SystemException e)
                    {
                        exception = CreateInvocationException(e);
                    }
                    catch (NlsException e)
                    {
                        exception = CreateInvocationException(e);
                    }
                    catch (Exception e)
                    {
                        // Any other exception of the executable is stored as well, so it reaches
                        // Join and does not end the process.
                        exception = CreateInvocationException(new SystemException(e.Message, e));
                    }
                }
                finally
                {
                    try
                    {
                        // The domain is unloaded whether execution succeeded or failed.
                        AppDomain.Unload(domain);
                    }
                    catch (SystemException e)
                    {
                        // If execution already failed, the unload failure is dropped, and the
                        // earlier exception is wrapped again instead.
                        exception = exception == null ? CreateInvocationException(e) : CreateInvocationException(exception);
                    }
                    finally
                    {
                        domain = null;
                    }
                }
            }
            catch (SystemException e)
            {
                // Catches a SystemException that escapes the inner blocks, such as one from
                // CreateDomain; an exception already stored still takes precedence over the new
                // one.
                exception = exception == null ? CreateInvocationException(e) : CreateInvocationException(exception);
            }
        }

        NlsException CreateInvocationException(SystemException inner)
        {
            // Both overloads pass the resolved executable path and the joined argument string, so
            // subclasses build their messages from the same details.
            return CreateInvocationException(Path.Combine(setup.ApplicationBase, executable), Concatenate(arguments), inner);
        }

        NlsException CreateInvocationException(NlsException inner)
        {
            return CreateInvocationException(Path.Combine(setup.ApplicationBase, executable), Concatenate(arguments), inner);
        }

        static string Concatenate(string[] values)
        {
            // Each value is followed by one space: {"a", "b"} gives "a b " with a trailing space,
            // and null or empty input gives an empty string.
            string concatenation = String.Empty;
            if (values != null)
            {
                for (int index = 0; index < values.Length; index++)
                {
                    concatenation += values[index] + " ";
                }
            }

            return concatenation;
        }
    }
}
