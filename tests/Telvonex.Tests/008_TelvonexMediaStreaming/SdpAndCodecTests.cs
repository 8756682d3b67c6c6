/*
 * Checks the media-streaming parsers against fixed inputs. SDP text is parsed into session and
 * media descriptions and mapped to per-stream properties. H.264, H.265, MPEG-4 Part 2 and AV1
 * configuration bytes are turned into media types and read back as video information. An RTP
 * aggregation packet is depacketized into a frame, FourCC lists are searched, and HTTP digest and
 * basic challenges are answered. Most codec tests build a type from parameter sets, wrap it in a
 * media type frame, and read the information back from that frame, so the values pass through both
 * creation and parsing.
 */
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class SdpAndCodecTests
{
    // A 320x180 H.264 baseline stream (the height is coded as 192 and cropped).
    internal static readonly DataSpan Sps = Convert.FromHexString("6742c00bd901419f9f011000000300100000030140f142a480");
    internal static readonly DataSpan Pps = Convert.FromHexString("68cb83cb20");

    /// <summary>
    /// Two media blocks follow the session block. The first has dynamic payload type 96 with
    /// rtpmap, fmtp, bandwidth and control lines. The second has static payload type 0 with only a
    /// control line, so it has no rtpmap to report. Every line ends in CRLF.
    /// </summary>
    private const string Sdp =
        "v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=Session\r\nt=0 0\r\na=control:*\r\n" +
        "m=video 0 RTP/AVP 96\r\nc=IN IP4 0.0.0.0\r\nb=AS:500\r\na=rtpmap:96 H264/90000\r\n" +
        "a=fmtp:96 packetization-mode=1;profile-level-id=42c00b\r\na=control:stream=0\r\n" +
        "m=audio 0 RTP/AVP 0\r\na=control:stream=1\r\n";

    [Fact]
    public void Sdp_gives_each_stream_its_payload_type_rtpmap_and_control()
    {
        var session = SdpSessionDescription.Parse(Sdp, useCarelessMode: false);
        // One properties service instance is bound as the method group and applied to each media
        // description in order, so properties[0] is the video block and properties[1] the audio
        // block.
        var properties = session.MediaDescriptions.Select(new SdpMediaPropertiesService().GetSdpProperties).ToArray();

        Assert.Equal(2, properties.Length);
        Assert.Equal(MediaType.Video, properties[0].MediaType);
        Assert.Equal(96, properties[0].PayloadType);
        Assert.Equal("H264", properties[0].RtpMap.EncodingName);
        Assert.Equal(90000, properties[0].RtpMap.ClockRate);
        Assert.Equal("stream=0", properties[0].ControlAttributeValue);
        // Bandwidth is read from the parsed media description itself, not from the mapped
        // properties; b=AS:500 yields 500.
        Assert.Equal(500, session.MediaDescriptions[0].Bandwidth.Bandwidth);
        Assert.Equal(0, properties[1].PayloadType);
        // Payload type 0 has no a=rtpmap line in the text, and the mapping gives null for it.
        Assert.Null(properties[1].RtpMap);
    }

    [Fact]
    public void Sdp_with_an_unknown_field_in_a_media_description_is_refused()
    {
        // With useCarelessMode false, a field line the parser does not recognise inside a media
        // block must throw; any exception type is accepted.
        Assert.ThrowsAny<Exception>(() => SdpSessionDescription.Parse("v=0\r\nm=video 0 RTP/AVP 96\r\nz=unknown\r\n", useCarelessMode: false));
    }

    [Fact]
    public void H264_parameter_sets_give_the_cropped_resolution_and_survive_the_media_type()
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        // The frame rate is passed in here, so the later frame-rate assertion checks that it is
        // carried through the type and the frame.
        var videoType = mediaTypes.CreateH264VideoType(new[] { Sps, Pps }, frameRate: 10);
        var frame = mediaTypes.CreateMediaTypeFrame(videoType);

        // Information is read from the frame form rather than from videoType, so the resolution
        // has to be parsed again from the SPS stored inside it.
        var information = mediaTypes.TryGetVideoInformation(frame);

        Assert.Equal(VideoEncoding.H264, information.VideoEncoding);
        Assert.Equal(new Resolution(320, 180), information.Resolution);
        // Compared to three decimal places, because the frame rate is a floating value.
        Assert.Equal(10, information.FrameRate!.Value, 3);
        // The aspect ratio is the cropped size reduced by its greatest common divisor: 320 and 180
        // share 20, giving 16:9.
        Assert.Equal(new AspectRatio(16, 9), information.PictureAspectRatio);
    }

    [Theory]
    // Interlaced 4:2:0 (x264, frame_mbs_only_flag 0): 6 field map units, cropped by 3 units of 4 rows.
    [InlineData("674d4015eca0a19f93011000000300100000030141f1429960", "68fba3cb20")]
    // High 4:4:4 (x264): cropped by 12 units of one row.
    [InlineData("67f4000c919b282833f1b80880000003008000000a078a14cb", "68ebe3c44844")]
    public void H264_interlaced_and_4_4_4_parameter_sets_give_the_cropped_resolution(string sps, string pps)
    {
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        // No frame rate is given and only the resolution is asserted, so these cases test the
        // cropping for field-coded and 4:4:4 streams.
        var videoType = mediaTypes.CreateH264VideoType(new DataSpan[] { Convert.FromHexString(sps), Convert.FromHexString(pps) });

        Assert.Equal(new Resolution(320, 180), mediaTypes.TryGetVideoInformation(mediaTypes.CreateMediaTypeFrame(videoType))!.Resolution);
    }

    [Fact]
    public void H265_parameter_sets_with_hrd_parameters_give_the_resolution()
    {
        // VPS, SPS and PPS of a 320x180 x265 stream that signals HRD parameters for its one sub-layer.
        var parameterSets = new DataSpan[]
        {
            Convert.FromHexString("40010c01ffff01600000030090000003000003003c959809"),
            Convert.FromHexString("42010101600000030090000003000003003ca00a080b9f796566924caf016808000003000800000300530064a27000f420003d0910"),
            Convert.FromHexString("4401c172b46240"),
        };
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();

        // Type creation, frame wrapping and reading are chained; TryGetVideoInformation may return
        // null, so the ! below marks that the H.265 path must produce a result.
        var information = mediaTypes.TryGetVideoInformation(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateH265VideoType(parameterSets, 10)));

        Assert.Equal(VideoEncoding.H265, information!.VideoEncoding);
        Assert.Equal(new Resolution(320, 180), information.Resolution);
    }

    [Fact]
    public void H265_sequence_parameter_set_with_inter_predicted_reference_picture_sets_is_parsed()
    {
        // The SPS above with three short-term reference picture sets: the second is predicted from the first, the third from the second.
        var parameterSets = new DataSpan[]
        {
            Convert.FromHexString("40010c01ffff01600000030090000003000003003c959809"),
            Convert.FromHexString("42010101600000030090000003000003003ca00a080b9f796566924c88bfff780b4040000003004000000302980325138007a10001e84880"),
            Convert.FromHexString("4401c172b46240"),
        };
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();

        // The VPS and PPS are the same bytes as in the previous test and only the SPS differs, so
        // a different outcome points at the reference picture set parsing.
        var information = mediaTypes.TryGetVideoInformation(mediaTypes.CreateMediaTypeFrame(mediaTypes.CreateH265VideoType(parameterSets, 10)));

        Assert.Equal(VideoEncoding.H265, information!.VideoEncoding);
        Assert.Equal(new Resolution(320, 180), information.Resolution);
    }

    [Fact]
    public void Mpeg4_part2_video_object_layer_with_a_fixed_vop_rate_gives_the_resolution()
    {
        // The configuration of a 320x176 Xvid stream at 16 fps: a fixed VOP rate with a time increment resolution of 16.
        var mediaTypes = ObjectProvider.GetTelvonexMediaTypeService();
        // The resolution is read from the type directly, without the frame wrapper used for H.264
        // and H.265.
        var videoType = mediaTypes.CreateMpeg4Part2VideoType((DataSpan)Convert.FromHexString("000001b003000001b509000001000000012000bc0406c40043185020b0a31f"));

        Assert.Equal(new Resolution(320, 176), mediaTypes.GetVideoInformation(videoType).Resolution);
    }

    [Fact]
    public void Av1_sequence_header_obu_gives_the_frame_size_and_an_av1_media_type()
    {
        // A temporal delimiter and the sequence header of a 320x180 AV1 stream (libaom), with size fields.
        var obus = ObuUtility.GetObuElements(Convert.FromHexString("12000a0b000000043cfeccdaf90040"));
        // Single throws unless exactly one OBU is a sequence header, so a split that loses or
        // duplicates it fails here.
        var sequenceHeaderObu = obus.Single(o => o.ObuHeader.ObuType == ObuType.SequenceHeader);

        // The payload is copied to a byte array and read bit by bit. The parsed header supplies
        // both the codec private data and the maximum frame size.
        var sequenceHeader = ObuUtility.DeserializeSequenceHeader(new BitSequenceReader(sequenceHeaderObu.Payload.ToByteArray()));
        // The AV1 type is built through the static service method from the serialized
        // configuration. It gets the width and height as uint and a frame rate of 10.
        var videoType = Telvonex.MediaStreaming.Private.VideoMediaTypeService.CreateAv1VideoType(
            ObuUtility.SerializeAv1ConfigurationData(sequenceHeader).CodecPrivate, sequenceHeader.MaxFrameWidth, sequenceHeader.MaxFrameHeight, 10);

        Assert.Equal(2, obus.Count);
        Assert.Equal((320u, 180u), (sequenceHeader.MaxFrameWidth, sequenceHeader.MaxFrameHeight));
        // Reading the type back checks that the configuration data reproduces the encoding and the
        // 320x180 size.
        var information = ObjectProvider.GetTelvonexMediaTypeService().GetVideoInformation(videoType);
        Assert.Equal(VideoEncoding.Av1, information.VideoEncoding);
        Assert.Equal(new Resolution(320, 180), information.Resolution);
    }

    [Fact]
    public void H264_aggregation_packet_with_the_marker_gives_one_frame_with_all_its_slices()
    {
        var collector = new FrameCollector();
        // The converter gets a 90 kHz clock. The four-byte start-code format decides how each NAL
        // unit is prefixed in the output frame.
        var depacketizer = new H264RtpDepacketizer(new RtpTimeConverter(90000, 0, DateTime.UnixEpoch), new TimeAdjuster(DateTimeKind.Utc),
            H264VideoRtpPacketizationMode.NonInterleavedMode, NalUnitPrefixFormat.FourByteStartCode) { Output = collector };
        depacketizer.Start();

        // STAP-A carrying two IDR slices of one picture, with the marker set.
        var payload = Convert.FromHexString("180003650102" + "0003650304");
        // The marker on this single packet ends the picture, so the collector holds the frame as
        // soon as Write returns, with no following packet needed.
        depacketizer.Write(new RtpPacket(2, false, false, 0, true, 96, 1, 0, 1, DateTime.UtcNow, null, payload));

        var frame = Assert.Single(collector.Frames);
        // Each aggregated unit comes out with a four-byte start code in front, and the units keep
        // their packet order in one contiguous buffer.
        Assert.Equal(Convert.FromHexString("00000001650102" + "00000001650304"), frame.GetData());
        Assert.True(frame.IsSyncPoint);
    }

    [Fact]
    public void A_target_fourcc_list_with_av1_first_still_gives_the_listed_h264_and_h265_codes()
    {
        // AV01 sits first, so a lookup that only took the first entry would fail. Each getter must
        // find its own codec's code anywhere in the list.
        var fourCCs = new[] { FourCC.AV01, FourCC.Avc1, FourCC.Hvc1 };

        Assert.Equal(FourCC.Avc1, FourCCService.GetH264FourCC(fourCCs));
        Assert.Equal(FourCC.Hvc1, FourCCService.GetH265FourCC(fourCCs));
    }

    [Fact]
    public void Digest_challenge_is_answered_with_the_rfc_2617_response()
    {
        // Challenges are stored per host, so the same host object is used both to store the
        // challenge and to answer it.
        var service = TypeResolver.Resolve<IAuthenticationService>();
        var host = new ResourceHost("rtsp", "example.invalid", 554);
        var header = WwwAuthenticateHeader.Parse("Digest realm=\"testrealm@host.com\", nonce=\"dcd98b7102dd2f0e8b11d0f600bfb0c093\", " +
            "opaque=\"5ccc069c403ebaf9f0171e9517f40e41\"", useCarelessMode: false);
        service.SetChallenges(host, "Mufasa", header.Challenges);

        // Basic is not allowed, so only the digest challenge can be answered. The ! asserts that a
        // header was produced, and ToText renders it for the string checks.
        var authorization = service.TryGenerateAuthorizationHeader(host, "GET", new Uri("/dir/index.html", UriKind.Relative),
            new System.Net.NetworkCredential("Mufasa", "Circle Of Life"), allowBasic: false)!.ToText();

        // RFC 2069-style digest (no qop) of the RFC 2617 example values.
        Assert.Contains("response=\"670fd8c2df070c60b045671b8b24ff02\"", authorization);
        // The opaque value from the challenge must come back unchanged.
        Assert.Contains("opaque=\"5ccc069c403ebaf9f0171e9517f40e41\"", authorization);
    }

    [Fact]
    public void Basic_only_challenge_is_not_answered_when_basic_is_not_allowed()
    {
        var service = TypeResolver.Resolve<IAuthenticationService>();
        var host = new ResourceHost("http", "basic.invalid", 80);
        service.SetChallenges(host, "user", WwwAuthenticateHeader.Parse("Basic realm=\"camera\"", useCarelessMode: false).Challenges);

        // With Basic not allowed and nothing else offered, the Try method throws
        // AuthenticationException rather than returning null.
        Assert.ThrowsAny<AuthenticationException>(() => service.TryGenerateAuthorizationHeader(host, "GET", new Uri("/", UriKind.Relative),
            new System.Net.NetworkCredential("user", "pass"), allowBasic: false));
    }
}
