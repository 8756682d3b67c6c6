/*
 * Holds the template id strings for device actions as compile-time constants, one per action kind
 * and scope. Most kinds come as a pair whose ids differ only in a fixed or unlimited segment after
 * the common prefix. Several kinds exist in one scope only: IR cut filter, recorded tour and
 * prioritized text are unlimited only, and the HTTP, HTTPS and SMTP notifications and both audio
 * clip actions are fixed only. Being const, each value is copied into the code that uses it when
 * that code is compiled.
 */
namespace IxtaLin.ActionRules.Private.Api.ActionConfiguration;

/// <summary>
/// Members are not in a strict order, and for some pairs the unlimited id is listed before the
/// fixed one, so look members up by name.
/// </summary>
internal static class ActionTemplateIdApiV2
{
  internal const string GotoPresetFixed = "com.telvonex.action.fixed.goto.preset";
  internal const string GotoPresetUnlimited = "com.telvonex.action.unlimited.goto.preset";
  internal const string GuardTourUnlimited = "com.telvonex.action.unlimited.guardtour";
  internal const string GuardTourFixed = "com.telvonex.action.fixed.guardtour";
  internal const string IrCutFilterUnlimited = "com.telvonex.action.unlimited.ircutfilter";
  internal const string LedControlFixed = "com.telvonex.action.fixed.ledcontrol";
  internal const string LedControlUnlimited = "com.telvonex.action.unlimited.ledcontrol";
  internal const string LightFixed = "com.telvonex.action.fixed.light";
  internal const string LightUnlimited = "com.telvonex.action.unlimited.light";
  internal const string MotionTrackingUnlimited = "com.telvonex.action.unlimited.motiontracking";
  internal const string MotionTrackingFixed = "com.telvonex.action.fixed.motiontracking";
  /// <summary>
  /// HTTP, HTTPS and SMTP notifications have only a fixed id. TCP is the only notification protocol
  /// that also has an unlimited id, declared below.
  /// </summary>
  internal const string NotificationHttpFixed = "com.telvonex.action.fixed.notification.http";
  internal const string NotificationHttpsFixed = "com.telvonex.action.fixed.notification.https";
  internal const string NotificationSmtpFixed = "com.telvonex.action.fixed.notification.smtp";
  internal const string NotificationTcpFixed = "com.telvonex.action.fixed.notification.tcp";
  internal const string NotificationTcpUnlimited = "com.telvonex.action.unlimited.notification.tcp";
  internal const string PlayAudioClipFixed = "com.telvonex.action.fixed.play.audioclip";
  internal const string StopAudioclipFixed = "com.telvonex.action.fixed.stop.audioclip";
  internal const string RecordToLocalStorageFixed = "com.telvonex.action.fixed.recording.storage";
  internal const string RecordToLocalStorageUnlimited = "com.telvonex.action.unlimited.recording.storage";
  internal const string RecordedTourUnlimited = "com.telvonex.action.unlimited.recordedtour";
  /// <summary>
  /// The send-images and send-videoclip ids join the verb and the protocol with an underscore and a
  /// dot, as in send_images.ftp, unlike the dotted goto.preset form. Build or compare these ids
  /// from the constants rather than by pattern.
  /// </summary>
  internal const string SendImagesFtpFixed = "com.telvonex.action.fixed.send_images.ftp";
  internal const string SendImagesFtpUnlimited = "com.telvonex.action.unlimited.send_images.ftp";
  internal const string SendImagesHttpFixed = "com.telvonex.action.fixed.send_images.http";
  internal const string SendImagesHttpUnlimited = "com.telvonex.action.unlimited.send_images.http";
  internal const string SendImagesHttpsFixed = "com.telvonex.action.fixed.send_images.https";
  internal const string SendImagesHttpsUnlimited = "com.telvonex.action.unlimited.send_images.https";
  internal const string SendImagesNetworkshareFixed = "com.telvonex.action.fixed.send_images.networkshare";
  internal const string SendImagesNetworkshareUnlimited = "com.telvonex.action.unlimited.send_images.networkshare";
  internal const string SendImagesSmtpFixed = "com.telvonex.action.fixed.send_images.smtp";
  internal const string SendImagesSmtpUnlimited = "com.telvonex.action.unlimited.send_images.smtp";
  internal const string SendVideoClipFtpFixed = "com.telvonex.action.fixed.send_videoclip.ftp";
  internal const string SendVideoClipFtpUnlimited = "com.telvonex.action.unlimited.send_videoclip.ftp";
  internal const string SendVideoClipHttpFixed = "com.telvonex.action.fixed.send_videoclip.http";
  internal const string SendVideoClipHttpUnlimited = "com.telvonex.action.unlimited.send_videoclip.http";
  internal const string SendVideoClipHttpsFixed = "com.telvonex.action.fixed.send_videoclip.https";
  internal const string SendVideoClipHttpsUnlimited = "com.telvonex.action.unlimited.send_videoclip.https";
  internal const string SendVideoClipNetworkshareFixed = "com.telvonex.action.fixed.send_videoclip.networkshare";
  internal const string SendVideoClipNetworkshareUnlimited = "com.telvonex.action.unlimited.send_videoclip.networkshare";
  internal const string SendVideoClipSmtpFixed = "com.telvonex.action.fixed.send_videoclip.smtp";
  internal const string SendVideoClipSmtpUnlimited = "com.telvonex.action.unlimited.send_videoclip.smtp";
  internal const string SetOverlayUnlimited = "com.telvonex.action.unlimited.set_overlay";
  internal const string SetOverlayFixed = "com.telvonex.action.fixed.set_overlay";
  internal const string ToggleIOFixed = "com.telvonex.action.fixed.io.toggle";
  internal const string ToggleIOUnlimited = "com.telvonex.action.unlimited.io.toggle";
  internal const string PrioritizedTextUnlimited = "com.telvonex.action.unlimited.prioritized_text";
  internal const string SnmpTrapUnlimited = "com.telvonex.action.unlimited.snmp.trap";
  internal const string SnmpTrapFixed = "com.telvonex.action.fixed.snmp.trap";
  /// <summary>
  /// Sip has no Fixed suffix in its name, yet its id carries the fixed segment, and no unlimited
  /// counterpart is declared.
  /// </summary>
  internal const string Sip = "com.telvonex.action.fixed.sip";
  /// <summary>
  /// Like Sip, this name drops the scope suffix. The id sits in the unlimited scope and uses the
  /// recording_group.storage path, which is distinct from the recording.storage path of
  /// RecordToLocalStorageUnlimited.
  /// </summary>
  internal const string RecordWithRecordingGroup = "com.telvonex.action.unlimited.recording_group.storage";
}
