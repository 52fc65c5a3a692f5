/*
 * STAND-IN for the native protection library (ProtAuth.dll, and Protect.dll for
 * AuthorizationHelper.ForceLocal) that Jalnora.Common's AuthorizationHelper calls through
 * DllImport. The real library can't be had here. This one holds no licence and accepts no key:
 * every product asked for is not authorized, and every authorization, transfer and key is
 * refused. What it does for real: site codes computed from this machine, error texts and the last
 * error, the configuration and log settings kept in Protect.ini beside the library file, the
 * transfer registration file and the error log.
 *
 * Marshalling under Mono: a StringBuilder is a char buffer of the capacity the caller gave, a
 * string return is allocated with malloc (Mono frees it), a bool is a 4-byte int.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define E_OK 0
#define E_FILE 2                /* the stand-in's own: a file or folder can't be used */
#define E_NO_LICENSE_FOUND 8
#define E_KEY_REFUSED 11        /* the stand-in's own: no key is accepted */

/* The capacities AuthorizationHelper gives its StringBuilders. */
#define CONFIG_STRING_SIZE 100
#define SITECODE_STRING_SIZE 30
#define ERROR_TEXT_STRING_SIZE 1000
#define LOG_FILENAME_STRING_SIZE 260

struct settings {
    int config_type;
    char server[CONFIG_STRING_SIZE];
    int log_save;
    int log_dest;
    char log_file[LOG_FILENAME_STRING_SIZE];
    int log_max_size;
};

static int last_error;
static unsigned int language;
static char encrypt_log_path[4096];
static int config_for_process, log_for_process;
static struct settings process_settings;

static const char *error_text(int code)
{
    switch (code) {
    case E_OK: return "No error";
    case E_FILE: return "The file or folder can't be used";
    case 5: return "The maximum number of copies is reached";
    case 7: return "The date was changed back";
    case E_NO_LICENSE_FOUND: return "No license found";
    case 10: return "The license has expired";
    case E_KEY_REFUSED: return "The license key is not accepted";
    case 31: return "Unknown failure";
    case 33: return "Terminal server session";
    case 34: return "User not authorized";
    default: return "Unknown error code";
    }
}

/* Protect.ini beside the library file. */
static void ini_path(char *path, size_t size)
{
    Dl_info info;
    const char *slash = NULL;
    if (dladdr((void *)ini_path, &info) && info.dli_fname)
        slash = strrchr(info.dli_fname, '/');
    if (slash)
        snprintf(path, size, "%.*s/Protect.ini", (int)(slash - info.dli_fname), info.dli_fname);
    else
        snprintf(path, size, "Protect.ini");
}

static void read_settings(struct settings *s)
{
    char path[4096], line[512];
    memset(s, 0, sizeof *s);
    ini_path(path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f)
        return;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *value = strchr(line, '=');
        if (!value)
            continue;
        *value++ = 0;
        if (!strcmp(line, "Type")) s->config_type = atoi(value);
        else if (!strcmp(line, "Server")) snprintf(s->server, sizeof s->server, "%s", value);
        else if (!strcmp(line, "Save")) s->log_save = atoi(value);
        else if (!strcmp(line, "Dest")) s->log_dest = atoi(value);
        else if (!strcmp(line, "File")) snprintf(s->log_file, sizeof s->log_file, "%s", value);
        else if (!strcmp(line, "MaxSize")) s->log_max_size = atoi(value);
    }
    fclose(f);
}

static int write_settings(const struct settings *s)
{
    char path[4096];
    ini_path(path, sizeof path);
    FILE *f = fopen(path, "w");
    if (!f)
        return E_FILE;
    fprintf(f, "[Config]\nType=%d\nServer=%s\n[Log]\nSave=%d\nDest=%d\nFile=%s\nMaxSize=%d\n",
            s->config_type, s->server, s->log_save, s->log_dest, s->log_file, s->log_max_size);
    fclose(f);
    return E_OK;
}

/* The settings in force: Protect.ini's, with what was set for this process only on top. */
static void current_settings(struct settings *s)
{
    read_settings(s);
    if (config_for_process) {
        s->config_type = process_settings.config_type;
        memcpy(s->server, process_settings.server, sizeof s->server);
    }
    if (log_for_process) {
        s->log_save = process_settings.log_save;
        s->log_dest = process_settings.log_dest;
        memcpy(s->log_file, process_settings.log_file, sizeof s->log_file);
        s->log_max_size = process_settings.log_max_size;
    }
}

/* Keeps the error as the last one and logs it while logging to a file is on. */
static int fail(int code, const char *call)
{
    struct settings s;
    last_error = code;
    current_settings(&s);
    if (s.log_save && s.log_dest == 0 && s.log_file[0]) {
        FILE *f = fopen(s.log_file, "a");
        if (f) {
            fprintf(f, "%s: error %d: %s\n", call, code, error_text(code));
            fclose(f);
        }
    }
    return code;
}

static uint16_t *widen(const char *text)
{
    size_t n = strlen(text);
    uint16_t *wide = malloc((n + 1) * sizeof *wide);
    for (size_t i = 0; i <= n; i++)
        wide[i] = (unsigned char)text[i];
    return wide;
}

void SetLanguage1(unsigned int lcid)
{
    language = lcid;
}

int GetConfig1(char *server)
{
    struct settings s;
    current_settings(&s);
    snprintf(server, CONFIG_STRING_SIZE, "%s", s.server);
    return s.config_type;
}

void SetConfig1(int type, const char *server, int save)
{
    if (save) {
        struct settings s;
        read_settings(&s);
        s.config_type = type;
        snprintf(s.server, sizeof s.server, "%s", server ? server : "");
        config_for_process = 0;
        if (write_settings(&s) != E_OK)
            fail(E_FILE, "SetConfig1");
    } else {
        process_settings.config_type = type;
        snprintf(process_settings.server, sizeof process_settings.server, "%s", server ? server : "");
        config_for_process = 1;
    }
}

int IsUsingProtectionServer1(void)
{
    struct settings s;
    current_settings(&s);
    return s.config_type == 1;
}

void GetLogSettings1(int *saveLog, int *logDest, char *fileName, int *fileMaxSize)
{
    struct settings s;
    current_settings(&s);
    *saveLog = s.log_save;
    *logDest = s.log_dest;
    snprintf(fileName, LOG_FILENAME_STRING_SIZE, "%s", s.log_file);
    *fileMaxSize = s.log_max_size;
}

void SetLogSettings1(int saveLog, int logDest, const char *fileName, int fileMaxSize)
{
    struct settings s;
    read_settings(&s);
    s.log_save = saveLog;
    s.log_dest = logDest;
    snprintf(s.log_file, sizeof s.log_file, "%s", fileName ? fileName : "");
    s.log_max_size = fileMaxSize;
    if (write_settings(&s) != E_OK)
        fail(E_FILE, "SetLogSettings1");
}

void SetLogSettingsForProcess1(int saveLog, int logDest, const char *fileName, int fileMaxSize)
{
    process_settings.log_save = saveLog;
    process_settings.log_dest = logDest;
    snprintf(process_settings.log_file, sizeof process_settings.log_file, "%s", fileName ? fileName : "");
    process_settings.log_max_size = fileMaxSize;
    log_for_process = 1;
}

int SetEncryptLogPath1(const char *dirPath)
{
    struct stat st;
    if (!dirPath || stat(dirPath, &st) != 0 || !S_ISDIR(st.st_mode))
        return fail(E_FILE, "SetEncryptLogPath1");
    snprintf(encrypt_log_path, sizeof encrypt_log_path, "%s", dirPath);
    return E_OK;
}

/* One License a product asked for, none of them authorized. */
uint16_t *GetLicensesInformation_3(int count, const unsigned char *productList, const unsigned char *versionList,
                                   const unsigned char *runLevelList, int addCompatible)
{
    (void)addCompatible;
    size_t size = 64 + (size_t)(count > 0 ? count : 0) * 160, used;
    char *xml = malloc(size);
    used = snprintf(xml, size, "<LicensesInformation>");
    for (int i = 0; i < count; i++) {
        used += snprintf(xml + used, size - used, "<License productId=\"%u\" versionId=\"%u\"", productList[i], versionList[i]);
        if (runLevelList)
            used += snprintf(xml + used, size - used, " runLevel=\"%u\"", runLevelList[i]);
        used += snprintf(xml + used, size - used, " errorCode=\"%d\" error=\"%s\" copies=\"0\"/>",
                         E_NO_LICENSE_FOUND, error_text(E_NO_LICENSE_FOUND));
    }
    snprintf(xml + used, size - used, "</LicensesInformation>");
    uint16_t *wide = widen(xml);
    free(xml);
    return wide;
}

uint16_t *GetProductOrders1(void)
{
    return widen("");
}

int RegisterUpgrades1(int count, const unsigned char *productList, const unsigned char *versionList, char *codesList)
{
    return fail(E_NO_LICENSE_FOUND, "RegisterUpgrades1");
}

int RegisterUpgrades_2(int count, const unsigned char *productList, const unsigned char *versionList,
                       const uint16_t *licenseIdList, char *codesList)
{
    return fail(E_NO_LICENSE_FOUND, "RegisterUpgrades_2");
}

/* FNV-1a of this machine's id, the product and the version: the same each time for the same input. */
void GetSiteCode1(int intProd, int intVer, char *siteCode)
{
    char machine[256] = "", input[320];
    FILE *f = fopen("/etc/machine-id", "r");
    if (!f || !fgets(machine, sizeof machine, f))
        gethostname(machine, sizeof machine - 1);
    if (f)
        fclose(f);
    machine[strcspn(machine, "\r\n")] = 0;
    snprintf(input, sizeof input, "%s:%d:%d", machine, intProd, intVer);
    uint64_t hash = 14695981039346656037ULL;
    for (const char *p = input; *p; p++)
        hash = (hash ^ (unsigned char)*p) * 1099511628211ULL;
    snprintf(siteCode, SITECODE_STRING_SIZE, "%04X-%04X-%04X-%04X", (unsigned)(hash >> 48),
             (unsigned)(hash >> 32) & 0xFFFF, (unsigned)(hash >> 16) & 0xFFFF, (unsigned)hash & 0xFFFF);
}

/* The real cipher can't be had: this is a plain, reversible hex encoding of the text's bytes. */
char *EncryptUserPass1(const char *text)
{
    size_t n = text ? strlen(text) : 0;
    char *hex = malloc(2 * n + 1);
    for (size_t i = 0; i < n; i++)
        sprintf(hex + 2 * i, "%02X", (unsigned char)text[i]);
    hex[2 * n] = 0;
    return hex;
}

int Authorize1(const char *siteCode, const char *licenseKey)
{
    return fail(E_KEY_REFUSED, "Authorize1");
}

int AuthorizeFromFile1(const char *encriptedSiteKey)
{
    return fail(E_KEY_REFUSED, "AuthorizeFromFile1");
}

int UnInstall_3(unsigned char productId, unsigned char versionId, uint16_t count, char *uninstallCode)
{
    return fail(E_NO_LICENSE_FOUND, "UnInstall_3");
}

int UnInstall_4(unsigned char productId, unsigned char versionId, uint16_t licenseId, uint16_t count, char *uninstallCode)
{
    return fail(E_NO_LICENSE_FOUND, "UnInstall_4");
}

/* Writes the product, the version and this machine's site code into the file given. */
int RegisterTransfer1(unsigned char productId, unsigned char versionId, const char *filePath)
{
    char siteCode[SITECODE_STRING_SIZE];
    FILE *f = filePath ? fopen(filePath, "w") : NULL;
    if (!f)
        return fail(E_FILE, "RegisterTransfer1");
    GetSiteCode1(productId, versionId, siteCode);
    fprintf(f, "ProductID=%u\nVersionID=%u\nSiteCode=%s\n", productId, versionId, siteCode);
    fclose(f);
    return E_OK;
}

int TransferIn1(unsigned char productId, unsigned char versionId, const char *filePath)
{
    return fail(E_KEY_REFUSED, "TransferIn1");
}

int TransferOut1(unsigned char productId, unsigned char versionId, unsigned char count, const char *filePath)
{
    return fail(E_NO_LICENSE_FOUND, "TransferOut1");
}

/* Code 0 gives the text of the last error that any call returned. */
void GetErrorText1(int errorCode, char *errorDescription)
{
    snprintf(errorDescription, ERROR_TEXT_STRING_SIZE, "%s", error_text(errorCode ? errorCode : last_error));
}

char *GetProtectVersion1(void)
{
    return strdup("0.1 (stand-in)");
}

int GetKeyInfo1(const char *key, int *keyVersion, int *copies, unsigned char *flags, unsigned char *runLevel,
                int *days, int *runs, char *licenseId, char *licenseTo,
                int *startDateDay, int *startDateMonth, int *startDateYear, char *siteCode)
{
    fail(E_KEY_REFUSED, "GetKeyInfo1");
    return 0;
}

int StartProt1(unsigned char productID, unsigned char versionID, unsigned char runLevel, int32_t checkElapse,
               const char *userName, const char *machineId, int32_t *runId)
{
    *runId = 0;
    return fail(E_NO_LICENSE_FOUND, "StartProt1");
}

int CheckProt1(int32_t runId)
{
    return 0;
}

void EndProt1(int32_t runId)
{
}
