/*
 * Drives the action-rule, virtual-input and certificate clients against the server that
 * CameraFixture starts, resolving each client from a freshly built container. Each test checks
 * both what the client returns and what the server stored in its SoapDeviceState, MiscState or
 * parameter store. Every async test starts its own fixture and container and disposes both through
 * await using and using, so no rule, schedule, certificate or parameter carries over between
 * tests. Most tests run a whole add, list and remove sequence and capture the listed values before
 * the removal, asserting only at the end.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using global::IxtaLin;
using global::IxtaLin.ActionRules;
using global::IxtaLin.ActionRules.Actions;
using global::IxtaLin.ActionRules.Actions.V1;
using global::IxtaLin.ActionRules.Actions.V2;
using global::IxtaLin.ActionRules.Events;
using global::IxtaLin.ActionRules.Recipients;
using global::IxtaLin.ActionRules.Schedules;
using global::IxtaLin.DependencyInjection;
using global::IxtaLin.DeviceService;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;
using Xunit;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>Action rules, schedules, events, virtual inputs (action1/event1) and the device service's certificates against the stand-in.</summary>
    public class ActionRuleClientTests
    {
        /// <summary>
        /// Builds a new container on every call by scanning the assembly that declares
        /// IActionRuleClient and then adding the registrations from AddBranenorServices; the caller
        /// owns the result and disposes it with using.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(IActionRuleClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        /// <summary>
        /// Reads the server's SoapDeviceState feature so a test can check what the device actually
        /// holds, apart from what the client lists back.
        /// </summary>
        private static SoapDeviceState Soap(CameraFixture camera) => camera.Server.State.Feature<SoapDeviceState>();

        [Fact]
        public async Task Adds_lists_and_removes_an_action_rule_with_its_action()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IActionRuleClient>();
            var device = camera.Device();
            var start = new EventDescription("tns1:Device/tnsaxis:IO/VirtualInput", "boolean(//SimpleItem[@Name=\"port\" and @Value=\"1\"])");
            // The first argument is null, and it is the listed rule, not this local one, that gets
            // removed below; ActivationTimeout is 30 and the action toggles port 1 to High with
            // IODuration.Forever.
            var rule = new ActionRule(null, "Light on input 1", true, new ToggleIOFixed("Toggle port 1", 1, IOState.High, IODuration.Forever), null, 30, start, null, null);

            await client.AddActionRuleAsync(device, rule, CancellationToken.None);
            var listed = Assert.Single(await client.ListActionRulesAsync(device, CancellationToken.None));
            // Removal takes the instance the device listed back rather than the locally built
            // rule.
            await client.RemoveActionRuleAsync(device, listed, CancellationToken.None);

            Assert.Equal("Light on input 1", listed.Name);
            Assert.True(listed.IsEnabled);
            Assert.Equal(30, listed.ActivationTimeout);
            Assert.Equal(start.TopicFilter, listed.StartEventDescription.TopicFilter);
            Assert.Equal(start.MessageFilter, listed.StartEventDescription.MessageFilter);
            var action = Assert.IsType<ToggleIOFixed>(listed.Action);
            Assert.Equal(1, action.Port);
            Assert.Equal(IOState.High, action.State);
            // Removing the rule must clear both the server's rule table and its action
            // configurations, so the rule's action goes with it.
            Assert.Empty(Soap(camera).ActionRules);
            Assert.Empty(Soap(camera).ActionConfigurations);
        }

        [Fact]
        public async Task Converts_a_first_generation_action_to_the_template_the_device_has()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IActionRuleClient>();
            var start = new EventDescription("tns1:Device/tnsaxis:IO/VirtualInput", null);
            // ToggleIO with IODuration.Invert must come back from the device as a
            // ToggleIOUnlimited, and the start event carries only a topic filter with no message
            // filter.
            var rule = new ActionRule(null, "Invert output", true, new ToggleIO("Toggle port 2", 2, IOState.Low, IODuration.Invert), null, null, start, null, null);

            await client.AddActionRuleAsync(camera.Device(), rule, CancellationToken.None);
            var listed = Assert.Single(await client.ListActionRulesAsync(camera.Device(), CancellationToken.None));

            var action = Assert.IsType<ToggleIOUnlimited>(listed.Action);
            Assert.Equal(2, action.Port);
            // Single() also requires that exactly one action configuration was stored, and none of
            // its descendant elements may have a Name attribute of duration.
            Assert.DoesNotContain(Soap(camera).ActionConfigurations.Values.Single().Descendants(), e => (string)e.Attribute("Name") == "duration");
        }

        [Fact]
        public void A_send_action_takes_the_template_of_its_recipient_protocol()
        {
            // This is a mapping check with no camera: each recipient type selects a template id
            // that differs only in its protocol suffix.
            var recipients = new Recipient[] { new Ftp("192.0.2.10", 21, "user", "pass", "clips"), new Smtp("ops@example.com"), new NetworkShare("clips", "share-1") };

            Assert.Equal(new[] { "com.telvonex.action.send_videoclip.ftp", "com.telvonex.action.send_videoclip.smtp", "com.telvonex.action.send_videoclip.networkshare" },
                recipients.Select(SendVideoClip.TemplateId));
            Assert.Equal("com.telvonex.action.send_images.networkshare", SendImages.TemplateId(recipients[2]));
        }

        [Fact]
        public async Task Adds_lists_and_removes_a_schedule_and_a_second_remove_fails()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IActionRuleClient>();
            var device = camera.Device();

            // The schedule is given the id night, and AddScheduleAsync must return that same id;
            // the definition is a DTSTART line followed by a daily RRULE.
            string id = await client.AddScheduleAsync(device, new Schedule("night", "Night", "DTSTART:19700101T220000\nRRULE:FREQ=DAILY"), CancellationToken.None);
            var listed = Assert.Single(await client.ListSchedulesAsync(device, CancellationToken.None));
            await client.RemoveScheduleAsync(device, id, CancellationToken.None);

            Assert.Equal("night", id);
            Assert.Equal("Night", listed.Name);
            Assert.Contains("RRULE:FREQ=DAILY", listed.ScheduleDefinition);
            // A second removal of an id that is already gone must surface as a
            // BranenorProtocolException rather than pass silently.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.RemoveScheduleAsync(device, id, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_event_topics_and_the_action_templates()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IActionRuleClient>();
            var device = camera.Device();

            var topics = await client.GetEventDescriptionsAsync(device, CancellationToken.None);
            var templates = await client.GetActionTemplateIdsAsync(device, CancellationToken.None);

            // The chained Single() calls pin the tree shape: one topic named Device, which has one
            // subtopic, which in turn has one subtopic, the virtual input.
            var virtualInput = topics.Single(t => t.Name == "Device").Subtopics.Single().Subtopics.Single();
            Assert.Equal(Namespace.Telvonex, virtualInput.Namespace);
            Assert.Equal("Virtual input", virtualInput.NiceName);
            Assert.Equal(SimpleItemType.Integer, virtualInput.Content.Source.Single().SimpleItemType);
            // The virtual-input item must be typed as an integer and offer exactly 32 legal
            // values.
            Assert.Equal(32, virtualInput.Content.Source.Single().LegalValues.Count);
            Assert.Contains("com.telvonex.action.fixed.io.toggle", templates);
        }

        [Fact]
        public async Task Toggles_a_virtual_input_and_refuses_port_zero()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IActionRuleClient>();
            var device = camera.Device();

            // The effect of setting port 3 is checked on the server's VirtualInputs map, not read
            // back through the client.
            await client.ChangeVirtualInputStateAsync(device, 3, true, CancellationToken.None);

            Assert.True(Soap(camera).VirtualInputs[3]);
            // Port 0 is refused with a protocol error, while port 3 above is accepted.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.ChangeVirtualInputStateAsync(device, 0, true, CancellationToken.None));
        }

        [Fact]
        public async Task Reads_the_virtual_input_schema_versions_in_both_forms_and_refuses_a_broken_one()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<IVirtualInputClient>();

            // The versions are read before the broken entry is appended, so the assertions on
            // versions reflect only the fixture's initial entries.
            var versions = await client.GetSchemaVersionsAsync(camera.Device(), CancellationToken.None);
            // Appends an entry with a null first item and x as its third item to the server's
            // schema list; the next read must then fail as a whole.
            camera.Server.State.Feature<MiscState>().VirtualInputSchemaVersions.Add((null, "2", "x", false));

            Assert.Equal(new[] { new Version(1, 0), new Version(1, 1) }, versions.Select(v => v.Version));
            // Version 1.0 is reported as deprecated and 1.1 is not, in that order.
            Assert.Equal(new[] { true, false }, versions.Select(v => v.Deprecated));
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.GetSchemaVersionsAsync(camera.Device(), CancellationToken.None));
        }

        [Fact]
        public async Task Generates_lists_enables_and_deletes_device_certificates_and_loads_a_ca_certificate()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ICertificateClient>();
            var device = camera.Device();
            using var key = RSA.Create(2048);
            // A self-signed CA valid for one day; its raw bytes are compared after the device
            // hands it back.
            using var ca = new CertificateRequest("CN=Test CA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));

            var created = await client.GenerateCertificatesAsync(device, new CreateCertificateRequest("web", "CN=camera.local", DateTime.UtcNow, DateTime.UtcNow.AddYears(1)), CancellationToken.None);
            // Enables the generated web certificate by its id before statuses are read, so the
            // single status read back must be true.
            await client.SetCertificatesStatusAsync(device, new SetCertificatesStatusRequest(new List<CertificateStatus> { new CertificateStatus("web", true) }), CancellationToken.None);
            var statuses = await client.GetCertificatesStatusAsync(device, CancellationToken.None);
            var listed = await client.GetCertificatesAsync(device, CancellationToken.None);
            await client.LoadCACertificatesAsync(device, "ca", ca, CancellationToken.None);
            var cas = await client.GetCACertificatesAsync(device, CancellationToken.None);
            await client.DeleteCertificatesAsync(device, new DeleteCertificatesRequest(new[] { "web" }), CancellationToken.None);

            // The returned certificate data is parsed as X.509, and its subject must equal the
            // subject requested at generation.
            Assert.Equal("CN=camera.local", new X509Certificate2(created.Certificate1Field.DataField.ToArray()).Subject);
            Assert.True(Assert.Single(statuses.CertificateStatuses).StatusField);
            Assert.Equal("web", Assert.Single(listed.Certificates).CertificateIdField);
            // The CA comes back byte for byte as it was loaded.
            Assert.Equal(ca.RawData, Assert.Single(cas.Certificates).Certificate1Field.DataField);
            // Once web is deleted, the server's certificate list is empty even though the CA was
            // loaded, so CA certificates are kept apart from this list.
            Assert.Empty(Soap(camera).Certificates);
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.DeleteCertificatesAsync(device, new DeleteCertificatesRequest(new[] { "web" }), CancellationToken.None));
        }

        [Fact]
        public async Task Loads_a_certificate_with_its_private_key_into_the_certificate_list()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ICertificateClient>();
            using var key = RSA.Create(2048);
            using var certificate = new CertificateRequest("CN=camera.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));

            await client.LoadCertificateWithPrivateKeyAsync(camera.Device(), "web-tls", certificate, CancellationToken.None);
            var listed = await client.GetCertificatesAsync(camera.Device(), CancellationToken.None);

            // Single with a predicate allows other entries but needs exactly one with id web-tls,
            // and that entry's data must match the loaded certificate's raw bytes.
            Assert.Equal(certificate.RawData, Assert.Single(listed.Certificates, c => c.CertificateIdField == "web-tls").Certificate1Field.DataField);
        }

        [Fact]
        public async Task Enables_and_disables_802_1x_with_its_certificates_and_a_missing_ca_is_refused()
        {
            await using var camera = await CameraFixture.StartAsync();
            using var container = BuildContainer();
            var client = container.Resolve<ICertificateClient>();
            var device = camera.Device();
            // A reference to the server's parameter store, read directly to see what enabling and
            // disabling 802.1X wrote.
            var parameters = camera.Server.State.Parameters;

            using var key = RSA.Create(2048);
            using var ca = new CertificateRequest("CN=Radius CA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));
            // The CA and the client certificate must both be on the device before EnableDot1XAsync
            // names them by id.
            await client.LoadCACertificatesAsync(device, "radius-ca", ca, CancellationToken.None);
            await client.GenerateCertificatesAsync(device, new CreateCertificateRequest("client", "CN=camera", DateTime.UtcNow, DateTime.UtcNow.AddYears(1)), CancellationToken.None);

            await client.EnableDot1XAsync(device, 2, "camera-1", "radius-ca", "client", CancellationToken.None);
            var certificates = await client.TryGetDot1XConfigurationCertificatesAsync(device, CancellationToken.None);
            // Both parameters are read before DisableDot1XAsync, which sets Enabled back to no.
            string enabled = parameters.Get("root.Network.Interface.I0.dot1x.Enabled");
            string identity = parameters.Get("root.Network.Interface.I0.dot1x.EAPTLS.Identity");
            await client.DisableDot1XAsync(device, CancellationToken.None);

            Assert.Equal(("yes", "camera-1"), (enabled, identity));
            Assert.Equal("no", parameters.Get("root.Network.Interface.I0.dot1x.Enabled"));
            Assert.Equal("client", certificates.ClientCertificate);
            Assert.Equal("radius-ca", certificates.CACertificate);
            // Naming a CA id that was never loaded is refused with a protocol exception.
            await Assert.ThrowsAsync<BranenorProtocolException>(() => client.EnableDot1XAsync(device, 2, "camera-1", "missing-ca", "client", CancellationToken.None));
        }
    }
}
