/*
 * A pass-through request policy: both overloads invoke the action once and return its task,
 * ignoring the uri.
 */
using System;
using System.Threading.Tasks;

namespace IxtaLin.BranenorRequestPolicy.Private
{
    internal class NoRequestPolicy : IBranenorRequestPolicy
    {
        public Task ExecuteAsync(Func<Task> action, Uri uri)
        {
            return action();
        }

        public Task<T> ExecuteAsync<T>(Func<Task<T>> action, Uri uri)
        {
            return action();
        }
    }
}
