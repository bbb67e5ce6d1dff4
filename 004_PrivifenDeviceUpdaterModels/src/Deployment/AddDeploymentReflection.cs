#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Privifen.DeviceUpdater.Models.Deployment {

  /// <summary>Holder for reflection information generated from AddDeployment.proto</summary>
  public static class AddDeploymentReflection {
    #region Descriptor
    /// <summary>
    /// Set once by the static constructor and read-only afterwards; message classes in this file
    /// find their MessageDescriptor through it.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// Runs once, the first time this type is touched. Building the argument list reads the
    /// Timestamp and Device descriptors first, so those are always ready before this one.
    /// </summary>
    static AddDeploymentReflection() {
      // Serialized file descriptor. It must stay in step with the message classes below, because
      // their property lists are matched to its fields by position.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNBZGREZXBsb3ltZW50LnByb3RvEipEYWt0cm9uaWNzLkRldmljZVVwZGF0",
            "ZXIuTW9kZWxzLkRlcGxveW1lbnQaJXRvb2xzL2dvb2dsZS9wcm90b2J1Zi90",
            "aW1lc3RhbXAucHJvdG8aDERldmljZS5wcm90byKABAoUYWRkRGVwbG95bWVu",
            "dFJlcXVlc3QSDAoEbmFtZRgBIAEoCRITCgtkZXNjcmlwdGlvbhgCIAEoCRIu",
            "Cgpkb3dubG9hZEF0GAMgASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFt",
            "cBItCglleGVjdXRlQXQYBCABKAsyGi5nb29nbGUucHJvdG9idWYuVGltZXN0",
            "YW1wEloKEWRldmljZURlcGxveW1lbnRzGAUgAygLMj8uRGFrdHJvbmljcy5E",
            "ZXZpY2VVcGRhdGVyLk1vZGVscy5EZXBsb3ltZW50LmFkZERldmljZURlcGxv",
            "eW1lbnQSRAoJZGV2aWNlU2V0GAYgASgOMjEuRGFrdHJvbmljcy5EZXZpY2VV",
            "cGRhdGVyLk1vZGVscy5EZXZpY2UuRGV2aWNlU2V0EmQKFmVudGl0bGVtZW50",
            "RGVwbG95bWVudHMYByADKAsyRC5EYWt0cm9uaWNzLkRldmljZVVwZGF0ZXIu",
            "TW9kZWxzLkRlcGxveW1lbnQuYWRkRW50aXRsZW1lbnREZXBsb3ltZW50El4K",
            "E2Zpcm13YXJlRGVwbG95bWVudHMYCCADKAsyQS5EYWt0cm9uaWNzLkRldmlj",
            "ZVVwZGF0ZXIuTW9kZWxzLkRlcGxveW1lbnQuYWRkRmlybXdhcmVEZXBsb3lt",
            "ZW50IkAKE2FkZERldmljZURlcGxveW1lbnQSFgoOdGFyZ2V0RGV2aWNlSWQY",
            "ASABKAkSEQoJcGFja2FnZUlkGAIgASgJIjIKGGFkZEVudGl0bGVtZW50RGVw",
            "bG95bWVudBIWCg5jdXN0b21lckluZm9JZBgBIAEoCSJFChVhZGRGaXJtd2Fy",
            "ZURlcGxveW1lbnQSGQoRcHJvY2Vzc29yRGV2aWNlSWQYASABKAkSEQoJcGFj",
            "a2FnZUlkGAIgASgJYgZwcm90bzM="));
      // The dependency array lets the library link field types that live in other files. Type
      // infos follow the message order in the file, and each name array follows that message's
      // field order. Reordering either binds properties to the wrong fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Privifen.DeviceUpdater.Models.Device.DeviceReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addDeploymentRequest), global::Privifen.DeviceUpdater.Models.Deployment.addDeploymentRequest.Parser, new[]{ "Name", "Description", "DownloadAt", "ExecuteAt", "DeviceDeployments", "DeviceSet", "EntitlementDeployments", "FirmwareDeployments" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment), global::Privifen.DeviceUpdater.Models.Deployment.addDeviceDeployment.Parser, new[]{ "TargetDeviceId", "PackageId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment), global::Privifen.DeviceUpdater.Models.Deployment.addEntitlementDeployment.Parser, new[]{ "CustomerInfoId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment), global::Privifen.DeviceUpdater.Models.Deployment.addFirmwareDeployment.Parser, new[]{ "ProcessorDeviceId", "PackageId" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
