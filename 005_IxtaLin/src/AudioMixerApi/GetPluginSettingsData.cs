namespace IxtaLin.AudioMixerApi
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Get plugin settings response data object.
    /// </summary>
    public class GetPluginsSettingsData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPluginsSettingsData"/> class.
        /// </summary>
        /// <param name="devices">
        /// The devices.
        /// </param>
        public GetPluginsSettingsData(IReadOnlyList<GetPluginsSettingsDevice> devices)
        {
            // Stored as given; a reply without "devices" leaves this null, which the response
            // parser treats as empty.
            Devices = devices;
        }
        
        /// <summary>
        /// Gets the devices.
        /// </summary>
        [JsonProperty("devices")]
        public IReadOnlyList<GetPluginsSettingsDevice> Devices { get; }
    }
    
    /// <summary>
    /// Get plugin settings response device object.
    /// </summary>
    public class GetPluginsSettingsDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPluginsSettingsDevice"/> class.
        /// </summary>
        /// <param name="id">
        /// The device id.
        /// </param>
        /// <param name="plugins">
        /// The device plugins.
        /// </param>
        /// <param name="outputs">
        /// The device outputs.
        /// </param>
        /// <param name="inputs">
        /// The device inputs.
        /// </param>
        public GetPluginsSettingsDevice(
            string id,
            IReadOnlyList<GetPluginsSettingsPlugin> plugins,
            IReadOnlyList<GetPluginsSettingsOutput> outputs,
            IReadOnlyList<GetPluginsSettingsInput> inputs)
        {
            Id = id;
            // Any of these lists may be null if the matching key is missing from the reply.
            Plugins = plugins;
            Outputs = outputs;
            Inputs = inputs;
        }
        
        /// <summary>
        /// Gets the device id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }

        /// <summary>
        /// Gets the plugins.
        /// </summary>
        [JsonProperty("plugins")]
        public IReadOnlyList<GetPluginsSettingsPlugin> Plugins { get; }
        
        /// <summary>
        /// Gets the outputs.
        /// </summary>
        [JsonProperty("outputs")]
        public IReadOnlyList<GetPluginsSettingsOutput> Outputs { get; }
        
        /// <summary>
        /// Gets the inputs.
        /// </summary>
        [JsonProperty("inputs")]
        public IReadOnlyList<GetPluginsSettingsInput> Inputs { get; }
    }
    
    /// <summary>
    /// Get plugin settings response data transfer object.
    /// </summary>
    public class GetPluginsSettingsDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPluginsSettingsDto"/> class.
        /// </summary>
        /// <param name="plugins">
        /// The plugins.
        /// </param>
        public GetPluginsSettingsDto(IReadOnlyList<GetPluginsSettingsPlugin> plugins)
        {
            // The parser always supplies a non-null list here, though it may be empty.
            Plugins = plugins;
        }

        /// <summary>
        /// Gets the plugins.
        /// </summary>
        [JsonProperty("plugins")]
        public IReadOnlyList<GetPluginsSettingsPlugin> Plugins { get; }
    }
    
    /// <summary>
    /// Get plugin settings response input object.
    /// </summary>
    public class GetPluginsSettingsInput
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPluginsSettingsInput"/> class.
        /// </summary>
        /// <param name="id">
        /// The input id.
        /// </param>
        /// <param name="plugins">
        /// The input plugins.
        /// </param>
        public GetPluginsSettingsInput(string id, IReadOnlyList<GetPluginsSettingsPlugin> plugins)
        {
            Id = id;
            Plugins = plugins;
        }

        /// <summary>
        /// Gets the input id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }
        
        /// <summary>
        /// Gets the plugins.
        /// </summary>
        [JsonProperty("plugins")]
        public IReadOnlyList<GetPluginsSettingsPlugin> Plugins { get; }
    }
    
    /// <summary>
    /// Get plugin settings response output object.
    /// </summary>
    public class GetPluginsSettingsOutput
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPluginsSettingsOutput"/> class.
        /// </summary>
        /// <param name="id">
        /// The output id.
        /// </param>
        /// <param name="plugins">
        /// The output plugins.
        /// </param>
        public GetPluginsSettingsOutput(string id, IReadOnlyList<GetPluginsSettingsPlugin> plugins)
        {
            Id = id;
            Plugins = plugins;
        }
        
        /// <summary>
        /// Gets the output id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }

        /// <summary>
        /// Gets the plugins.
        /// </summary>
        [JsonProperty("plugins")]
        public IReadOnlyList<GetPluginsSettingsPlugin> Plugins { get; }
    }
    
    /// <summary>
    /// Get plugin settings response plugin object.
    /// </summary>
    public class GetPluginsSettingsPlugin
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPluginsSettingsPlugin"/> class.
        /// </summary>
        /// <param name="id">
        /// The plugin id.
        /// </param>
        /// <param name="settings">
        /// The plugin settings.
        /// </param>
        public GetPluginsSettingsPlugin(string id, object settings)
        {
            Id = id;
            // Settings are kept as an untyped object because their shape differs by plugin.
            Settings = settings;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }
        
        /// <summary>
        /// Gets the settings.
        /// </summary>
        [JsonProperty("settings")]
        public object Settings { get; }
    }
}
