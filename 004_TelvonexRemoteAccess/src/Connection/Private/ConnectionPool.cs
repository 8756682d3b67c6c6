using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// Reusable connection pool for communication channels
    /// </summary>
    [SingleInstance]
    internal class ConnectionPool : IConnectionPool
    {
        /// <summary>
        ///  For "idle" requests we want to keep very short timeout
        /// </summary>
        /// <remarks>
        /// System.Net.ServicePointManager.MaxServicePointIdleTime = 100000; // Default is 100 seconds
        /// Browser does not want to have IDLE connections for further reuse if keep-alive and socket has live time greater than 55s
        /// </remarks>
        private static readonly TimeSpan IdleItemsTimeout = TimeSpan.FromSeconds(90);

        /// <summary>
        /// Pool of relay channels
        /// </summary>
        private readonly List<Slot> channels = new List<Slot>();

        /// <summary>
        /// The cached (lazy) connection factory
        /// </summary>
        private readonly IConnectionFactory connectionFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionPool"/> class.
        /// </summary>
        /// <param name="connectionFactory">The connection factory.</param>
        public ConnectionPool(IConnectionFactory connectionFactory)
        {
            this.connectionFactory = connectionFactory;
            this.StartRecyclingAsync().FailOnFaulted();
        }

        public async Task<ICommunicationChannel> GetAsync(DeviceSerialNumber serialNumber, CancellationToken ct)
        {
            // The factory is called only on a cache miss; the pooled item is itself the wrapper,
            // so reuse keeps returning the same wrapper.
            var connection = await this.GetPooledItemAsync(serialNumber) ?? new PooledChannel(this, await this.connectionFactory.CreateCommunicationChannelAsync(serialNumber, ct));
            return connection;
        }

        public void Add(ICommunicationChannel channel)
        {
            lock (this.channels)
            {
                // The slot time stamp counts from when the channel was returned, not from when it
                // was created.
                this.channels.Add(new Slot(channel));
                Log.Debug("Total items in pool {0}", this.channels.Count);
            }
        }
        
        /// <summary>
        /// Task to regularly remove/close expired items
        /// </summary>
        /// <returns>A task representing this operation.</returns>
        private async Task StartRecyclingAsync()
        {
            while (true)
            {
                await Task.Delay(IdleItemsTimeout).ConfigureAwait(false);
                List<Slot> expired;
                lock (this.channels)
                {
                    // With a 90 second check interval and a 90 second limit, a slot can remain for
                    // up to about 180 seconds before it is closed.
                    expired = this.channels.Where(x => DateTime.Now - x.Added > IdleItemsTimeout).ToList();
                    expired.ForEach(x => this.channels.Remove(x));
                }

                // Perform not so critical work outside the lock
                // There are no known dependencies on ordering of disposals
                expired.ForEach(x => x.Item.Close());
            }
        }

        private async Task<ICommunicationChannel> GetPooledItemAsync(DeviceSerialNumber serialNumber)
        {
            ICommunicationChannel channel;
            lock (this.channels)
            {
                // Only a channel for the same device is reused, and taking it removes it from the
                // pool so two callers never share one channel.
                var item = this.channels.FirstOrDefault(x => x.Item.DeviceSerialNumber == serialNumber);
                if (item != null)
                {
                    Log.Debug("cache hit");
                    this.channels.Remove(item);
                    channel = item.Item;
                }
                else
                {
                    Log.Debug("cache miss");
                    channel = null;
                }
            }

            if (channel != null)
            {
                // Kind of iterative approach, but we do not want to start new thread for this, it will be automatically gone.
                if (channel.HasFaulted)
                {
                    channel.Close(); 
                    return await this.GetPooledItemAsync(serialNumber);
                }
            }

            return channel;
        }

        private class Slot
        {
            public Slot(ICommunicationChannel item)
            {
                this.Item = item;
                this.Added = DateTime.Now;
            }

            public DateTime Added { get; private set; }

            public ICommunicationChannel Item { get; private set; }
        }

        [ExcludeRegistration]
        private class PooledChannel : ICommunicationChannel
        {
            private readonly IConnectionPool pool;
            private readonly ICommunicationChannel channel;
            private bool closeChannel;

            public PooledChannel(IConnectionPool pool, ICommunicationChannel channel)
            {
                this.pool = pool;
                this.channel = channel;
            }

            public DeviceSerialNumber DeviceSerialNumber
            {
                get
                {
                    return this.channel.DeviceSerialNumber;
                }
            }

            public bool HasFaulted
            {
                get
                {
                    return this.channel.HasFaulted;
                }
            }

            public void Close()
            {
                // The flag stops Dispose from putting the channel back in the pool after an
                // explicit close.
                this.closeChannel = true;
                this.channel.Close();
            }

            public Task ReadToStreamAsync(ITcpClient tcpClient, IStreamWrapper clientStream, CancellationToken ct)
            {
                return this.channel.ReadToStreamAsync(tcpClient, clientStream, ct);
            }

            public Task WriteFromStreamAsync(IStreamWrapper clientStream, CancellationToken ct)
            {
                return this.channel.WriteFromStreamAsync(clientStream, ct);
            }

            public Task SendMessageAsync(byte[] message, CancellationToken ct)
            {
                return this.channel.SendMessageAsync(message, ct);
            }

            public Task SendPortAsync(int port, CancellationToken ct)
            {
                return this.channel.SendPortAsync(port, ct);
            }

            public void Dispose()
            {
                // Dispose returns the wrapper to the pool only when it was not closed and has not
                // faulted; otherwise the inner channel is closed.
                if (!this.closeChannel && !this.channel.HasFaulted)
                {
                    Log.Debug("Connection returned to pool");
                    this.pool.Add(this);
                }
                else
                {
                    Log.Debug("Connection was faulted for: {0}", this.channel.DeviceSerialNumber);
                    this.channel.Close(); // Destroy connection
                }
            }
        }
    }
}
