using Telvonex.Core.Contracts;
using System;
using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _API
		{
			#region Backing
			readonly string root;

			internal _API(string parentRoot)
			{
				root = $"{parentRoot}API.";
			}
			#endregion // Backing

			/// <summary>Function: RemoteSyslog.RemoteSyslog</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _RemoteSyslog RemoteSyslog(int index)
			{
				Parameter.Requires(index >= 0, "index must be greater than or zero");
				return new _RemoteSyslog(root, index.ToString());
			}

			/// <summary>Function: RemoteSyslog.RemoteSyslog</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _RemoteSyslog RemoteSyslog_All
			{ get { return new _RemoteSyslog(root, "*"); } }

			/// <remarks>This is an auto-generated class, do not edit.</remarks>
			public class _RemoteSyslog
			{
				#region Backing
				readonly string root;

				internal _RemoteSyslog(string parentRoot, string template)
				{
					var t = template.Equals("*") ? string.Empty : "RemoteSyslog";
					root = $"{parentRoot}{t}{template}.";
				}
				#endregion // Backing

				/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Enabled</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Enabled
				{ get { return $"{root}Enabled"; } }

				/// <summary>Function: RemoteSyslog.RemoteSyslog.Server</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public _Server Server(int index)
				{
					Parameter.Requires(index >= 0, "index must be greater than or zero");
					return new _Server(root, index.ToString());
				}

				/// <summary>Function: RemoteSyslog.RemoteSyslog.Server</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public _Server Server_All
				{ get { return new _Server(root, "*"); } }

				/// <remarks>This is an auto-generated class, do not edit.</remarks>
				public class _Server
				{
					#region Backing
					readonly string root;

					internal _Server(string parentRoot, string template)
					{
						var t = template.Equals("*") ? string.Empty : "Server";
						root = $"{parentRoot}{t}{template}.";
					}
					#endregion // Backing

					/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Server[j].Address</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Address
					{ get { return $"{root}Address"; } }

					/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Server[j].Port</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Port
					{ get { return $"{root}Port"; } }

					/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Server[j].Protocol</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Protocol
					{ get { return $"{root}Protocol"; } }

					/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Server[j].Severity</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Severity
					{ get { return $"{root}Severity"; } }

					/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Server[j].SyslogFormat</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string SyslogFormat
					{ get { return $"{root}SyslogFormat"; } }

					/// <summary>Parameter: RemoteSyslog.RemoteSyslog[i].Server[j].Type</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Type
					{ get { return $"{root}Type"; } }
				}
			}

			/// <summary>Function: SirenAndLightService.SirenAndLightService</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _SirenAndLightService SirenAndLightService(int index)
			{
				Parameter.Requires(index >= 0, "index must be greater than or zero");
				return new _SirenAndLightService(root, index.ToString());
			}

			/// <summary>Function: SirenAndLightService.SirenAndLightService</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _SirenAndLightService SirenAndLightService_All
			{ get { return new _SirenAndLightService(root, "*"); } }

			/// <remarks>This is an auto-generated class, do not edit.</remarks>
			public class _SirenAndLightService
			{
				#region Backing
				readonly string root;

				internal _SirenAndLightService(string parentRoot, string template)
				{
					var t = template.Equals("*") ? string.Empty : "SirenAndLightService";
					root = $"{parentRoot}{t}{template}.";
				}
				#endregion // Backing

				/// <summary>Function: SirenAndLightService.SirenAndLightService.MaintenanceMode</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public _MaintenanceMode MaintenanceMode
				{ get { return new _MaintenanceMode(root); } }

				/// <summary>Function: SirenAndLightService.SirenAndLightService.Profile</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public _Profile Profile(int index)
				{
					Parameter.Requires(index >= 0, "index must be greater than or zero");
					return new _Profile(root, index.ToString());
				}

				/// <summary>Function: SirenAndLightService.SirenAndLightService.Profile</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public _Profile Profile_All
				{ get { return new _Profile(root, "*"); } }

				/// <remarks>This is an auto-generated class, do not edit.</remarks>
				public class _MaintenanceMode
				{
					#region Backing
					readonly string root;

					internal _MaintenanceMode(string parentRoot)
					{
						root = $"{parentRoot}MaintenanceMode.";
					}
					#endregion // Backing

					/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].MaintenanceMode.DurationValue</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string DurationValue
					{ get { return $"{root}DurationValue"; } }

					/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].MaintenanceMode.MaintenanceMode</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string MaintenanceMode
					{ get { return $"{root}MaintenanceMode"; } }
				}

				/// <remarks>This is an auto-generated class, do not edit.</remarks>
				public class _Profile
				{
					#region Backing
					readonly string root;

					internal _Profile(string parentRoot, string template)
					{
						var t = template.Equals("*") ? string.Empty : "Profile";
						root = $"{parentRoot}{t}{template}.";
					}
					#endregion // Backing

					/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Description</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Description
					{ get { return $"{root}Description"; } }

					/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Name</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Name
					{ get { return $"{root}Name"; } }

					/// <summary>Function: SirenAndLightService.SirenAndLightService.Profile.Light</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public _Light Light
					{ get { return new _Light(root); } }

					/// <summary>Function: SirenAndLightService.SirenAndLightService.Profile.Siren</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public _Siren Siren
					{ get { return new _Siren(root); } }

					/// <remarks>This is an auto-generated class, do not edit.</remarks>
					public class _Light
					{
						#region Backing
						readonly string root;

						internal _Light(string parentRoot)
						{
							root = $"{parentRoot}Light.";
						}
						#endregion // Backing

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.Colors</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Colors
						{ get { return $"{root}Colors"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.DurationUnit</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string DurationUnit
						{ get { return $"{root}DurationUnit"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.DurationValue</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string DurationValue
						{ get { return $"{root}DurationValue"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.Intensity</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Intensity
						{ get { return $"{root}Intensity"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.Pattern</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Pattern
						{ get { return $"{root}Pattern"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.Priority</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Priority
						{ get { return $"{root}Priority"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Light.Speed</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Speed
						{ get { return $"{root}Speed"; } }
					}

					/// <remarks>This is an auto-generated class, do not edit.</remarks>
					public class _Siren
					{
						#region Backing
						readonly string root;

						internal _Siren(string parentRoot)
						{
							root = $"{parentRoot}Siren.";
						}
						#endregion // Backing

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Siren.DurationUnit</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string DurationUnit
						{ get { return $"{root}DurationUnit"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Siren.DurationValue</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string DurationValue
						{ get { return $"{root}DurationValue"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Siren.Intensity</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Intensity
						{ get { return $"{root}Intensity"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Siren.Pattern</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Pattern
						{ get { return $"{root}Pattern"; } }

						/// <summary>Parameter: SirenAndLightService.SirenAndLightService[i].Profile[j].Siren.Priority</summary>
						/// <remarks>This is an auto-generated function, do not edit.</remarks>
						public string Priority
						{ get { return $"{root}Priority"; } }
					}
				}
			}
		}
	}
}
