/* Stand-in for the native metrics aggregator viaggregator.dll that PhilatelistWrapper loads: the
 * twenty exports it binds, each appending one line to a journal (the file VIAGGREGATOR_LOG names,
 * else viaggregator.log in the working directory) with its name and decoded arguments, instead of
 * queueing and uploading metrics. Built by gcc as Sony/PELVOVAN Improvement/viaggregator.dll. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef const uint16_t *WSTR;
typedef struct { uint16_t Year, Month, DayOfWeek, Day, Hour, Minute, Second, Milliseconds; } SystemTime;

/* Writes a UTF-16 string as UTF-8, with line breaks escaped so that every call stays one line. */
static void put_str(FILE *f, WSTR s)
{
    if (!s) { fputs("(null)", f); return; }
    for (; *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c == '\n') fputs("\\n", f);
        else if (c == '\r') fputs("\\r", f);
        else if (c < 0x80) fputc((int)c, f);
        else if (c < 0x800) fprintf(f, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000) fprintf(f, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else fprintf(f, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
}

static FILE *entry(const char *name)
{
    const char *path = getenv("VIAGGREGATOR_LOG");
    FILE *f = fopen(path && *path ? path : "viaggregator.log", "a");
    if (f) fputs(name, f);
    return f;
}

static void field(FILE *f, const char *name, WSTR s)
{
    if (f) { fprintf(f, " %s=", name); put_str(f, s); }
}

static void number(FILE *f, const char *name, long long n)
{
    if (f) fprintf(f, " %s=%lld", name, n);
}

static FILE *keyed(const char *name, WSTR app, int keyNum, const WSTR *keys)
{
    FILE *f = entry(name);
    int i;
    field(f, "app", app);
    if (!f) return f;
    fputs(" keys=[", f);
    for (i = 0; keys && i < keyNum; i++) {
        if (i) fputc('|', f);
        put_str(f, keys[i]);
    }
    fputc(']', f);
    return f;
}

static void time_field(FILE *f, const char *name, SystemTime t)
{
    if (f) fprintf(f, " %s=%04u-%02u-%02uT%02u:%02u:%02u.%03uZ", name, t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, t.Milliseconds);
}

static int done(FILE *f, int status)
{
    if (f) { fputc('\n', f); fclose(f); }
    return status;
}

static int submit_stat(const char *name, WSTR app, int keyNum, const WSTR *keys, uint32_t aggregationType,
                int resolution, SystemTime begin, SystemTime end, int value)
{
    FILE *f = keyed(name, app, keyNum, keys);
    number(f, "aggregation", aggregationType);
    number(f, "resolution", resolution);
    time_field(f, "begin", begin);
    time_field(f, "end", end);
    number(f, "value", value);
    return done(f, 0);
}

int SubmitStat(WSTR app, int keyNum, const WSTR *keys, uint32_t aggregationType, int resolution, SystemTime begin, SystemTime end, int value)
{ return submit_stat("SubmitStat", app, keyNum, keys, aggregationType, resolution, begin, end, value); }
int SubmitStatAsync(WSTR app, int keyNum, const WSTR *keys, uint32_t aggregationType, int resolution, SystemTime begin, SystemTime end, int value)
{ return submit_stat("SubmitStatAsync", app, keyNum, keys, aggregationType, resolution, begin, end, value); }

int SubmitEvent(WSTR app, int keyNum, const WSTR *keys) { return done(keyed("SubmitEvent", app, keyNum, keys), 0); }
int SubmitEventAsync(WSTR app, int keyNum, const WSTR *keys) { return done(keyed("SubmitEventAsync", app, keyNum, keys), 0); }

static int event_mai(const char *name, WSTR app, int keyNum, const WSTR *keys, int resolution)
{
    FILE *f = keyed(name, app, keyNum, keys);
    number(f, "resolution", resolution);
    return done(f, 0);
}
int SubmitEventMAI(WSTR app, int keyNum, const WSTR *keys, int resolution) { return event_mai("SubmitEventMAI", app, keyNum, keys, resolution); }
int SubmitEventMAIAsync(WSTR app, int keyNum, const WSTR *keys, int resolution) { return event_mai("SubmitEventMAIAsync", app, keyNum, keys, resolution); }

/* resolution < 0: the export has no resolution argument. */
static int setting(const char *name, WSTR app, int keyNum, const WSTR *keys, int value, int resolution)
{
    FILE *f = keyed(name, app, keyNum, keys);
    number(f, "value", value);
    if (resolution >= 0) number(f, "resolution", resolution);
    return done(f, 0);
}
int SubmitSetting(WSTR app, int keyNum, const WSTR *keys, int value) { return setting("SubmitSetting", app, keyNum, keys, value, -1); }
int SubmitSettingAsync(WSTR app, int keyNum, const WSTR *keys, int value) { return setting("SubmitSettingAsync", app, keyNum, keys, value, -1); }
int SubmitSettingMAI(WSTR app, int keyNum, const WSTR *keys, int value, int resolution) { return setting("SubmitSettingMAI", app, keyNum, keys, value, resolution); }
int SubmitSettingMAIAsync(WSTR app, int keyNum, const WSTR *keys, int value, int resolution) { return setting("SubmitSettingMAIAsync", app, keyNum, keys, value, resolution); }

static int discrete(const char *name, WSTR app, int keyNum, const WSTR *keys, WSTR value, int on, int resolution)
{
    FILE *f = keyed(name, app, keyNum, keys);
    field(f, "setting", value);
    number(f, "on", on != 0);
    if (resolution >= 0) number(f, "resolution", resolution);
    return done(f, 0);
}
int SubmitSettingDiscrete(WSTR app, int keyNum, const WSTR *keys, WSTR value, int on) { return discrete("SubmitSettingDiscrete", app, keyNum, keys, value, on, -1); }
int SubmitSettingDiscreteAsync(WSTR app, int keyNum, const WSTR *keys, WSTR value, int on) { return discrete("SubmitSettingDiscreteAsync", app, keyNum, keys, value, on, -1); }
int SubmitSettingDiscreteMAI(WSTR app, int keyNum, const WSTR *keys, WSTR value, int on, int resolution) { return discrete("SubmitSettingDiscreteMAI", app, keyNum, keys, value, on, resolution); }
int SubmitSettingDiscreteMAIAsync(WSTR app, int keyNum, const WSTR *keys, WSTR value, int on, int resolution) { return discrete("SubmitSettingDiscreteMAIAsync", app, keyNum, keys, value, on, resolution); }

int WaitForTermination(uint32_t timeout)
{
    FILE *f = entry("WaitForTermination");
    number(f, "timeout", timeout);
    return done(f, 0);
}

int Initialize(WSTR app)
{
    FILE *f = entry("Initialize");
    field(f, "app", app);
    return done(f, 0);
}

int Finalize(WSTR app, uint32_t timeout)
{
    FILE *f = entry("Finalize");
    field(f, "app", app);
    number(f, "timeout", timeout);
    return done(f, 0);
}

int FlushQueue(void) { return done(entry("FlushQueue"), 0); }

void TriggerUpload(void) { done(entry("TriggerUpload"), 0); }

/* Reads the file to upload and records its size, the uri and the user agent; the user name and
 * password are not recorded. Returns Fail (1) when the file can't be read. */
int PELVOVANCareIntelUpload(WSTR app, WSTR path, WSTR uri, WSTR userAgent, WSTR userName, WSTR password)
{
    char name[4096];
    size_t n = 0;
    long long size = -1;
    FILE *in, *f = entry("PELVOVANCareIntelUpload");
    (void)userName; (void)password;
    for (; path && path[n] && n < sizeof name - 1; n++)
        name[n] = (char)path[n];
    name[n] = 0;
    if (path && (in = fopen(name, "rb"))) {
        for (size = 0; fgetc(in) != EOF; size++);
        if (ferror(in)) size = -1;
        fclose(in);
    }
    field(f, "app", app);
    field(f, "path", path);
    number(f, "size", size);
    field(f, "uri", uri);
    field(f, "userAgent", userAgent);
    return done(f, size < 0 ? 1 : 0);
}
