/*
 * Declares P/Invoke bindings to the native certificate service and turns its results into managed
 * certificateMetadata objects. GetCertLists walks a native linked list of store entries through
 * their next pointers and copies each entry's gname, title, status and store type. GetMetadata is
 * then called on an entry. It opens its own service instance, looks the certificate up again by
 * gname and store type, and reads the string fields keyed in FieldTitles, the validity dates and
 * the root-CA flag. It frees the certificate and the instance when done. GetField returns only
 * values that GetMetadata stored before it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// P/Invoke layer over the platform's certificate service library.
/// </summary>
internal static partial class Interop
{
    internal static partial class CertSvc
    {
        /// <summary>
        /// Every DllImport in this class loads its entry point from this shared object.
        /// </summary>
        private const string Library = "libcert-svc-vcore.so.1";

        /// <summary>
        /// Success is 1 and failure is 0. Because the code compares results with CERTSVC_SUCCESS,
        /// any other result, negative ones included, counts as failure.
        /// </summary>
        internal enum CERTSVCErrorCode
        {
            CERTSVC_SUCCESS = 1,
            CERTSVC_FAIL = 0,
        }

        /// <summary>
        /// The values are bit flags: ALL_STORE is 15, which is 1 | 2 | 4 | 8, the four single
        /// stores combined.
        /// </summary>
        internal enum CertStoreType
        {
            NONE_STORE = 0,
            VPN_STORE = 1,
            WIFI_STORE = 2,
            EMAIL_STORE = 4,
            SYSTEM_STORE = 8,
            ALL_STORE = 15,
        }

        /// <summary>
        /// These numbers are passed unchanged as the field selector to
        /// certsvc_certificate_get_string_field, so each must equal the native value.
        /// </summary>
        internal enum CertificateField
        {
            CERTSVC_SUBJECT_COMMON_NAME = 1,
            CERTSVC_SUBJECT_ORGANIZATION_NAME = 4,
            CERTSVC_ISSUER_COMMON_NAME = 8,
            CERTSVC_ISSUER_ORGANIZATION_NAME = 11,
            CERTSVC_VERSION = 13,
            CERTSVC_SERIAL_NUMBER = 14,
            CERTSVC_KEY_USAGE = 15,
            CERTSVC_KEY = 16,
            CERTSVC_SIGNATURE_ALGORITHM = 17,
        }

        /// <summary>
        /// Sequential layout lets Marshal.PtrToStructure read one native list node. Field order and
        /// sizes must match the native struct, or every field after a mismatch reads garbage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CertSvcStoreCertList
        {
            internal IntPtr gname;
            internal IntPtr title;
            internal int status;
            internal CertStoreType storeType;
            internal IntPtr next;
        }

        /// <summary>
        /// An opaque handle passed by value to the native calls. GetMetadata releases it with
        /// CertificateFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CertSvcCertificate
        {
            internal int privateHandler;
            internal IntPtr privateInstance;
        }

        /// <summary>
        /// A native string descriptor filled by CertificateGetStringField. UIntPtr matches a native
        /// size_t length, and each successful fill is released with StringFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CertSvcString
        {
            internal IntPtr privateHandler;
            internal UIntPtr privateLength;
            internal IntPtr privateInstance;
        }

        /// <summary>
        /// Creates the context that every other call takes. GetMetadata treats any result other
        /// than 1 as failure and pairs each success with InstanceFree.
        /// </summary>
        [DllImport(Library, EntryPoint = "certsvc_instance_new")]
        internal static extern int InstanceNew(out IntPtr instance);

        [DllImport(Library, EntryPoint = "certsvc_instance_free")]
        internal static extern void InstanceFree(IntPtr instance);

        /// <summary>
        /// Returns the head node of a linked list and its node count. GetCertLists consumes both.
        /// </summary>
        [DllImport(Library, EntryPoint = "certsvc_pkcs12_get_certificate_list_from_store")]
        internal static extern int GetPKCS12CertificateListFromStore(IntPtr instance, CertStoreType storeType, int isRootApp, out IntPtr certList, out int length);

        [DllImport(Library, EntryPoint = "certsvc_pkcs12_get_end_user_certificate_list_from_store")]
        internal static extern int GetPKCS12UserCertificateListFromStore(IntPtr instance, CertStoreType storeType, out IntPtr certList, out int length);

        /// <summary>
        /// Releases a list from either getter. Call it only after GetCertLists has copied the nodes
        /// into managed strings.
        /// </summary>
        [DllImport(Library, EntryPoint = "certsvc_pkcs12_free_certificate_list_loaded_from_store")]
        internal static extern int FreePKCS12CertificateListFromStore(IntPtr instance, out IntPtr certList);

        /// <summary>
        /// Finds one certificate by the gname taken from a list entry, within the given store type.
        /// </summary>
        [DllImport(Library, EntryPoint = "certsvc_pkcs12_get_certificate_from_store")]
        private static extern int GetCertificateFromStore(IntPtr instance, CertStoreType storeType, string gname, out CertSvcCertificate certificate);

        [DllImport(Library, EntryPoint = "certsvc_certificate_get_string_field")]
        private static extern int CertificateGetStringField(CertSvcCertificate certificate, CertificateField field, out CertSvcString buffer);

        /// <summary>
        /// Exposes the buffer's text as a pointer and a byte length. GetMetadata copies it before
        /// StringFree releases the buffer.
        /// </summary>
        [DllImport(Library, EntryPoint = "certsvc_string_to_cstring")]
        private static extern int StringToCString(CertSvcString buffer, out IntPtr cString, out UIntPtr length);

        [DllImport(Library, EntryPoint = "certsvc_string_free")]
        private static extern void StringFree(CertSvcString buffer);

        /// <summary>
        /// The time comes back as Unix seconds. GetMetadata converts it to a UTC DateTime.
        /// </summary>
        [DllImport(Library, EntryPoint = "certsvc_certificate_get_not_before")]
        private static extern int CertificateGetNotBefore(CertSvcCertificate certificate, out long time);

        [DllImport(Library, EntryPoint = "certsvc_certificate_get_not_after")]
        private static extern int CertificateGetNotAfter(CertSvcCertificate certificate, out long time);

        [DllImport(Library, EntryPoint = "certsvc_certificate_is_root_ca")]
        private static extern int CertificateIsRootCa(CertSvcCertificate certificate, out int status);

        [DllImport(Library, EntryPoint = "certsvc_certificate_free")]
        private static extern void CertificateFree(CertSvcCertificate certificate);

        /// <summary>
        /// Copies the first length nodes of a native certificate list, which is freed right after.
        /// </summary>
        internal static List<certificateMetadata> GetCertLists(IntPtr instance, IntPtr certList, int length)
        {
            // The loop stops after length nodes or at a zero next pointer, whichever comes first.
            // A length of 2 over a three-node list yields 2 entries; a zero length or a zero head
            // pointer yields an empty list.
            var certificates = new List<certificateMetadata>();
            for (int i = 0; i < length && certList != IntPtr.Zero; i++)
            {
                // PtrToStringUTF8 copies the text into managed strings, so entries stay valid once
                // the native list is released. A zero text pointer gives null.
                var node = Marshal.PtrToStructure<CertSvcStoreCertList>(certList);
                certificates.Add(new certificateMetadata
                {
                    gname = Marshal.PtrToStringUTF8(node.gname),
                    title = Marshal.PtrToStringUTF8(node.title),
                    status = node.status,
                    storeType = node.storeType,
                });
                certList = node.next;
            }
            return certificates;
        }

        /// <summary>
        /// A listed certificate; GetMetadata() reads its fields, dates and authority flag.
        /// </summary>
        internal class certificateMetadata
        {
            /// <summary>
            /// GetMetadata reads exactly these nine fields, one key per CertificateField member.
            /// Subject and issuer share the titles "Common name:" and "Organization:", so a title
            /// alone does not tell which field it labels.
            /// </summary>
            private static readonly Dictionary<CertificateField, string> FieldTitles = new Dictionary<CertificateField, string>()
            {
                { CertificateField.CERTSVC_SUBJECT_COMMON_NAME, "Common name:" },
                { CertificateField.CERTSVC_SUBJECT_ORGANIZATION_NAME, "Organization:" },
                { CertificateField.CERTSVC_ISSUER_COMMON_NAME, "Common name:" },
                { CertificateField.CERTSVC_ISSUER_ORGANIZATION_NAME, "Organization:" },
                { CertificateField.CERTSVC_VERSION, "Version:" },
                { CertificateField.CERTSVC_SERIAL_NUMBER, "Serial number:" },
                { CertificateField.CERTSVC_SIGNATURE_ALGORITHM, "Signature algorithm:" },
                { CertificateField.CERTSVC_KEY_USAGE, "Key usage:" },
                { CertificateField.CERTSVC_KEY, "Public key:" },
            };
            /// <summary>
            /// Filled only by GetMetadata. A field whose read failed stays absent, so GetField
            /// returns "" for it.
            /// </summary>
            private readonly Dictionary<CertificateField, string> fields = new Dictionary<CertificateField, string>();
            /// <summary>
            /// gname and storeType are the lookup key that GetMetadata uses to find the certificate
            /// again.
            /// </summary>
            internal string gname;
            internal string title;
            internal int status;
            internal CertStoreType storeType;
            /// <summary>
            /// before and after stay default(DateTime), 0001-01-01, if the instance or the lookup
            /// fails.
            /// </summary>
            internal DateTime before;
            internal DateTime after;
            /// <summary>
            /// Holds the raw int from the native root-CA query, and stays 0 until GetMetadata reads
            /// it.
            /// </summary>
            internal int rootCa;

            /// <summary>
            /// Reads the certificate again by gname, with an instance of its own.
            /// </summary>
            internal void GetMetadata()
            {
                // If instance creation fails, nothing is read and nothing needs freeing.
                if (InstanceNew(out IntPtr instance) != (int)CERTSVCErrorCode.CERTSVC_SUCCESS)
                {
                    return;
                }
                if (GetCertificateFromStore(instance, storeType, gname, out CertSvcCertificate certificate) == (int)CERTSVCErrorCode.CERTSVC_SUCCESS)
                {
                    foreach (CertificateField field in FieldTitles.Keys)
                    {
                        // Fields whose read fails are skipped without stopping the loop.
                        if (CertificateGetStringField(certificate, field, out CertSvcString buffer) == (int)CERTSVCErrorCode.CERTSVC_SUCCESS)
                        {
                            StringToCString(buffer, out IntPtr cString, out UIntPtr length);
                            // The explicit byte length bounds the copy; a length of 3 decodes 3
                            // bytes. The copy is made before StringFree releases the native text.
                            fields[field] = Marshal.PtrToStringUTF8(cString, (int)length);
                            StringFree(buffer);
                        }
                    }
                    CertificateGetNotBefore(certificate, out long notBefore);
                    CertificateGetNotAfter(certificate, out long notAfter);
                    // Unix seconds become UTC. For example, 1735787045 becomes 2025-01-02
                    // 03:04:05. FromUnixTimeSeconds throws ArgumentOutOfRangeException for values
                    // outside DateTimeOffset's range.
                    before = DateTimeOffset.FromUnixTimeSeconds(notBefore).UtcDateTime;
                    after = DateTimeOffset.FromUnixTimeSeconds(notAfter).UtcDateTime;
                    CertificateIsRootCa(certificate, out rootCa);
                    // The certificate is freed only inside the success branch, where it was
                    // obtained, and before its instance.
                    CertificateFree(certificate);
                }
                // The instance is freed whether or not the lookup succeeded.
                InstanceFree(instance);
            }

            internal string GetField(CertificateField field) => fields.TryGetValue(field, out string value) ? value : "";

            /// <summary>
            /// Every CertificateField member has an entry, so only a value cast from an unnamed
            /// number throws KeyNotFoundException.
            /// </summary>
            internal string GetFieldTitle(CertificateField field) => FieldTitles[field];
        }
    }
}
