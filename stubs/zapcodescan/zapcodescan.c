/* Stand-in for the camera scanner's native library zapcodescan (scanner SDK and device camera):
 * a camera that reports, frame by frame, the codes put before it through a setting.
 *
 * The codes before the camera are read, on every new frame, from a file of codes (one decimal
 * code a line; blank lines and lines starting with '#' skipped). The file is named by the
 * environment variable ZAPCODE_CAMERA_FILE, or by zs_setCameraFile (a test's own call), which
 * takes precedence. A missing file means nothing is before the camera. The preview is a blank
 * 64x48 RGB565 image. Targets load when their file exists. The camera starts at once
 * (ZS_CAMERA_SUCCESS), as when permission was already given. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_CODES 16

enum { ZS_CAMERA_FAILURE, ZS_CAMERA_SUCCESS, ZS_CAMERA_WAITING };

static int targets_loaded;
static int camera_running;
static int preview_enabled;
static int raw_enabled;
static int rotation_cw;
static char camera_file[4096];

static int frame_new;
static int frame_count;
static uint64_t frame_codes[MAX_CODES];
static int preview_width, preview_height;
static uint16_t *preview_data;
static float transformation[16] = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

/* The stand-in's setting for tests: the file of codes before the camera (NULL or "" falls back
 * to ZAPCODE_CAMERA_FILE). */
void zs_setCameraFile(const char *path)
{
    if (path == NULL) path = "";
    strncpy(camera_file, path, sizeof camera_file - 1);
    camera_file[sizeof camera_file - 1] = 0;
}

static const char *codes_file(void)
{
    if (camera_file[0]) return camera_file;
    return getenv("ZAPCODE_CAMERA_FILE");
}

static void read_codes(void)
{
    frame_count = 0;
    const char *path = codes_file();
    if (path == NULL || !path[0]) return;
    FILE *f = fopen(path, "r");
    if (f == NULL) return;
    char line[256];
    while (frame_count < MAX_CODES && fgets(line, sizeof line, f))
    {
        char *p = line;
        while (*p == ' ' || *p == '\t') p++;
        if (*p == '#' || *p == '\n' || *p == '\r' || !*p) continue;
        char *end;
        unsigned long long value = strtoull(p, &end, 10);
        if (end != p) frame_codes[frame_count++] = (uint64_t)value;
    }
    fclose(f);
}

static void size_preview(void)
{
    if (preview_data != NULL) return;
    preview_width = 64;
    preview_height = 48;
    preview_data = calloc((size_t)(preview_width * preview_height), sizeof(uint16_t));
}

void zs_clearTargets(void) { targets_loaded = 0; }

int zs_addTarget(const char *path, int enableTracking)
{
    (void)enableTracking;
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (f == NULL) return 0;
    fclose(f);
    targets_loaded++;
    return 1;
}

int zs_numTargetsLoaded(void) { return targets_loaded; }

int zs_hasCamera(int cameraOrientation) { return cameraOrientation == 0; /* a rear camera only */ }

int zs_startCamera(int preferredOrientation, void (*callback)(int))
{
    (void)preferredOrientation;
    (void)callback;
    camera_running = 1;
    return ZS_CAMERA_SUCCESS;
}

void zs_stopCamera(void)
{
    camera_running = 0;
    frame_new = 0;
    frame_count = 0;
}

void zs_setRawDataEnabled(int enable) { raw_enabled = enable; }
void zs_setPreviewDataEnabled(int enable) { preview_enabled = enable; }
void zs_setScreenRotationCW(int rotation) { rotation_cw = rotation; }

/* 1 when the running camera captured a new frame, 0 when the camera is stopped. */
int zs_updateFrame(void)
{
    if (!camera_running)
    {
        frame_new = 0;
        return 0;
    }
    frame_new = 1;
    read_codes();
    size_preview();
    return 1;
}

int zs_getFrameIsNew(void) { return frame_new; }
float *zs_getFrameTransformation(void) { return transformation; }
int zs_getFrameIsFlipped(void) { return 0; }
int zs_getFrameReferenceWidth(void) { return preview_width; }
int zs_getFrameReferenceHeight(void) { return preview_height; }

void *zs_getFramePreviewData(void) { return frame_new && preview_enabled ? preview_data : NULL; }
int zs_getFramePreviewWidth(void) { return frame_new && preview_enabled ? preview_width : 0; }
int zs_getFramePreviewHeight(void) { return frame_new && preview_enabled ? preview_height : 0; }

void *zs_getFrameRawData(void) { return frame_new && raw_enabled ? preview_data : NULL; }
int zs_getFrameRawWidth(void) { return frame_new && raw_enabled ? preview_width : 0; }
int zs_getFrameRawHeight(void) { return frame_new && raw_enabled ? preview_height : 0; }

int zs_getFrameZapcodeCount(void) { return frame_new ? frame_count : 0; }

uint64_t zs_getFrameZapcodeValue(int index)
{
    return frame_new && index >= 0 && index < frame_count ? frame_codes[index] : 0;
}

int zs_getFrameZapcodeIsErrorCorrectionUsed(int index) { (void)index; return 0; }
int zs_getFrameZapcodeCorrectedSymbolCount(int index) { (void)index; return 0; }
int zs_getFrameZapcodeCorrectedSymbolLocation(int code_index, int symbol_index) { (void)code_index; (void)symbol_index; return -1; }
