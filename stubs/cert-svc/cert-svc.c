/*
 * Stand-in for the Tizen certificate service library (libcert-svc-vcore), which these machines lack:
 * a small working replacement on OpenSSL with only the calls the certificates widget makes.
 * The store is the folder named by CERTSVC_STORE, with one folder a store: vpn, wifi, email,
 * system. Each .pem or .crt file in them is one certificate; one that also holds a private key is
 * an end-user certificate.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <openssl/pem.h>
#include <openssl/x509v3.h>

enum { CERTSVC_FAIL = 0, CERTSVC_SUCCESS = 1, CERTSVC_WRONG_ARGUMENT = -4, CERTSVC_IO_ERROR = -7 };

enum {
    CERTSVC_SUBJECT_COMMON_NAME = 1, CERTSVC_SUBJECT_ORGANIZATION_NAME = 4, CERTSVC_ISSUER_COMMON_NAME = 8,
    CERTSVC_ISSUER_ORGANIZATION_NAME = 11, CERTSVC_VERSION = 13, CERTSVC_SERIAL_NUMBER = 14,
    CERTSVC_KEY_USAGE = 15, CERTSVC_KEY = 16, CERTSVC_SIGNATURE_ALGORITHM = 17
};

typedef struct { void *privateHandler; } CertSvcInstance;
typedef struct { int privateHandler; CertSvcInstance privateInstance; } CertSvcCertificate;
typedef struct { char *privateHandler; size_t privateLength; CertSvcInstance privateInstance; } CertSvcString;
typedef struct CertSvcStoreCertList {
    char *gname;
    char *title;
    int status;
    int storeType;
    struct CertSvcStoreCertList *next;
} CertSvcStoreCertList;

/* An instance keeps the certificates read through it; a certificate's handler is its index. */
typedef struct { X509 **certs; int count; } Instance;

/* The store of bit N of a CertStoreType (VPN_STORE 1, WIFI_STORE 2, EMAIL_STORE 4, SYSTEM_STORE 8). */
static const char *stores[] = { "vpn", "wifi", "email", "system" };

static X509 *cert_of(CertSvcCertificate certificate)
{
    return ((Instance *)certificate.privateInstance.privateHandler)->certs[certificate.privateHandler];
}

/* Reads the certificate at gname under the store folder and, where has_key is given, whether its
 * file holds a private key too. */
static X509 *read_cert(const char *gname, int *has_key)
{
    char *path;
    FILE *file = NULL;
    if (asprintf(&path, "%s/%s", getenv("CERTSVC_STORE"), gname) >= 0) {
        file = fopen(path, "r");
        free(path);
    }
    if (!file)
        return NULL;
    X509 *cert = PEM_read_X509(file, NULL, NULL, NULL);
    if (has_key) {
        rewind(file);
        EVP_PKEY *key = PEM_read_PrivateKey(file, NULL, NULL, NULL);
        *has_key = key != NULL;
        EVP_PKEY_free(key);
    }
    fclose(file);
    return cert;
}

static int get_list(int storeType, int end_user, CertSvcStoreCertList **certList, int *length)
{
    const char *root = getenv("CERTSVC_STORE");
    DIR *top = root ? opendir(root) : NULL;
    *certList = NULL;
    *length = 0;
    if (!top)
        return CERTSVC_IO_ERROR;
    closedir(top);
    CertSvcStoreCertList **tail = certList;
    for (int s = 0; s < 4; s++) {
        char *folder;
        DIR *dir;
        if (!(storeType & 1 << s) || asprintf(&folder, "%s/%s", root, stores[s]) < 0)
            continue;
        if ((dir = opendir(folder))) {
            struct dirent *entry;
            while ((entry = readdir(dir))) {
                const char *ext = strrchr(entry->d_name, '.');
                char *gname, cn[256];
                int has_key = 0;
                if (!ext || (strcmp(ext, ".pem") && strcmp(ext, ".crt")) || asprintf(&gname, "%s/%s", stores[s], entry->d_name) < 0)
                    continue;
                X509 *cert = read_cert(gname, &has_key);
                if (cert && (has_key || !end_user)) {
                    CertSvcStoreCertList *node = calloc(1, sizeof *node);
                    node->gname = gname;
                    node->title = strdup(X509_NAME_get_text_by_NID(X509_get_subject_name(cert), NID_commonName, cn, sizeof cn) > 0 ? cn : entry->d_name);
                    node->status = 1;
                    node->storeType = 1 << s;
                    *tail = node;
                    tail = &node->next;
                    (*length)++;
                } else {
                    free(gname);
                }
                X509_free(cert);
            }
            closedir(dir);
        }
        free(folder);
    }
    return CERTSVC_SUCCESS;
}

int certsvc_instance_new(CertSvcInstance *instance)
{
    instance->privateHandler = calloc(1, sizeof(Instance));
    return instance->privateHandler ? CERTSVC_SUCCESS : CERTSVC_FAIL;
}

void certsvc_instance_free(CertSvcInstance instance)
{
    Instance *in = instance.privateHandler;
    for (int i = 0; i < in->count; i++)
        X509_free(in->certs[i]);
    free(in->certs);
    free(in);
}

/* is_root_app is taken and not used: every caller's list is the same here. */
int certsvc_pkcs12_get_certificate_list_from_store(CertSvcInstance instance, int storeType, int is_root_app, CertSvcStoreCertList **certList, int *length)
{
    return get_list(storeType, 0, certList, length);
}

int certsvc_pkcs12_get_end_user_certificate_list_from_store(CertSvcInstance instance, int storeType, CertSvcStoreCertList **certList, int *length)
{
    return get_list(storeType, 1, certList, length);
}

int certsvc_pkcs12_free_certificate_list_loaded_from_store(CertSvcInstance instance, CertSvcStoreCertList **certList)
{
    while (*certList) {
        CertSvcStoreCertList *next = (*certList)->next;
        free((*certList)->gname);
        free((*certList)->title);
        free(*certList);
        *certList = next;
    }
    return CERTSVC_SUCCESS;
}

int certsvc_pkcs12_get_certificate_from_store(CertSvcInstance instance, int storeType, const char *gname, CertSvcCertificate *certificate)
{
    X509 *cert = read_cert(gname, NULL);
    if (!cert)
        return CERTSVC_IO_ERROR;
    Instance *in = instance.privateHandler;
    in->certs = realloc(in->certs, (in->count + 1) * sizeof *in->certs);
    in->certs[in->count] = cert;
    certificate->privateHandler = in->count++;
    certificate->privateInstance = instance;
    return CERTSVC_SUCCESS;
}

void certsvc_certificate_free(CertSvcCertificate certificate)
{
    Instance *in = certificate.privateInstance.privateHandler;
    X509_free(in->certs[certificate.privateHandler]);
    in->certs[certificate.privateHandler] = NULL;
}

int certsvc_certificate_get_string_field(CertSvcCertificate certificate, int field, CertSvcString *buffer)
{
    X509 *cert = cert_of(certificate);
    X509_NAME *name = field < CERTSVC_ISSUER_COMMON_NAME ? X509_get_subject_name(cert) : X509_get_issuer_name(cert);
    BIO *bio = BIO_new(BIO_s_mem());
    char text[1024], *data;
    switch (field) {
    case CERTSVC_SUBJECT_COMMON_NAME:
    case CERTSVC_SUBJECT_ORGANIZATION_NAME:
    case CERTSVC_ISSUER_COMMON_NAME:
    case CERTSVC_ISSUER_ORGANIZATION_NAME:
        if (X509_NAME_get_text_by_NID(name, field == CERTSVC_SUBJECT_COMMON_NAME || field == CERTSVC_ISSUER_COMMON_NAME ? NID_commonName : NID_organizationName, text, sizeof text) > 0)
            BIO_puts(bio, text);
        break;
    case CERTSVC_VERSION:
        BIO_printf(bio, "%ld", X509_get_version(cert) + 1);
        break;
    case CERTSVC_SERIAL_NUMBER: {
        BIGNUM *serial = ASN1_INTEGER_to_BN(X509_get0_serialNumber(cert), NULL);
        char *hex = BN_bn2hex(serial);
        BIO_puts(bio, hex);
        OPENSSL_free(hex);
        BN_free(serial);
        break;
    }
    case CERTSVC_SIGNATURE_ALGORITHM:
        BIO_puts(bio, OBJ_nid2ln(X509_get_signature_nid(cert)));
        break;
    case CERTSVC_KEY_USAGE: {
        int index = X509_get_ext_by_NID(cert, NID_key_usage, -1);
        if (index >= 0)
            X509V3_EXT_print(bio, X509_get_ext(cert, index), 0, 0);
        break;
    }
    case CERTSVC_KEY:
        EVP_PKEY_print_public(bio, X509_get0_pubkey(cert), 4, NULL);
        break;
    default:
        BIO_free(bio);
        return CERTSVC_WRONG_ARGUMENT;
    }
    long length = BIO_get_mem_data(bio, &data);
    buffer->privateHandler = strndup(data, length);
    buffer->privateLength = length;
    buffer->privateInstance = certificate.privateInstance;
    BIO_free(bio);
    return CERTSVC_SUCCESS;
}

int certsvc_string_to_cstring(CertSvcString string, const char **buffer, size_t *length)
{
    *buffer = string.privateHandler;
    *length = string.privateLength;
    return CERTSVC_SUCCESS;
}

void certsvc_string_free(CertSvcString string)
{
    free(string.privateHandler);
}

static int get_time(const ASN1_TIME *time, time_t *result)
{
    struct tm tm;
    if (!ASN1_TIME_to_tm(time, &tm))
        return CERTSVC_FAIL;
    *result = timegm(&tm);
    return CERTSVC_SUCCESS;
}

int certsvc_certificate_get_not_before(CertSvcCertificate certificate, time_t *result)
{
    return get_time(X509_get0_notBefore(cert_of(certificate)), result);
}

int certsvc_certificate_get_not_after(CertSvcCertificate certificate, time_t *result)
{
    return get_time(X509_get0_notAfter(cert_of(certificate)), result);
}

int certsvc_certificate_is_root_ca(CertSvcCertificate certificate, int *status)
{
    X509 *cert = cert_of(certificate);
    *status = X509_NAME_cmp(X509_get_subject_name(cert), X509_get_issuer_name(cert)) == 0;
    return CERTSVC_SUCCESS;
}
