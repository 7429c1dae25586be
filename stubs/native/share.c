/* Stand-in for the native share plug-ins, built into libjni.so:
 * - Android: the JNI calls NativeSharing.cs makes, and the Java helper class
 *   com/gameized/androidshare/AndroidJava behind them. Classes, objects and strings are handles into
 *   one table, so a wrong or missing handle is refused, never read. The helper's methods write the
 *   image bytes to <target>.png in the working directory and answer with a Java string.
 * - iOS: the functions iOSShare.cs imports from "__Internal". Each prints what it got and answers
 *   through the engine's UnitySendMessage callback with Completed or Cancelled. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*send_message_fn)(const char *object_name, const char *method_name, const char *message);

static send_message_fn unity_send_message;

/* The engine hands over what the player exports to plug-ins as UnitySendMessage. */
void SetUnitySendMessage(send_message_fn callback) { unity_send_message = callback; }

/* ---------------------------------------------------------------- Android */

enum kind { RELEASED, PLAYER_CLASS, HELPER_CLASS, ACTIVITY, HELPER, STRING };

struct entry {
    enum kind kind;
    char *text;
};

#define HANDLE_BASE 0x5A000000
#define CURRENT_ACTIVITY_ID 1
enum method { INIT = 1, SHARE_TO_EMAIL, COPY_TO_CLIPBOARD, SEND_IMAGE_TO_APP };

static struct entry *table;
static intptr_t used, capacity;
static intptr_t player_class, helper_class, activity;

static intptr_t make(enum kind kind, const char *text) {
    if (used == capacity) {
        capacity = capacity ? capacity * 2 : 64;
        table = realloc(table, capacity * sizeof *table);
    }
    table[used].kind = kind;
    table[used].text = text ? strdup(text) : NULL;
    return HANDLE_BASE + used++;
}

static struct entry *lookup(intptr_t handle, enum kind kind) {
    intptr_t index = handle - HANDLE_BASE;
    return index >= 0 && index < used && table[index].kind == kind ? &table[index] : NULL;
}

static const char *text_of(intptr_t handle) {
    struct entry *string = lookup(handle, STRING);
    return string ? string->text : "(no string)";
}

static intptr_t answer(const char *format, ...) {
    char text[1024];
    va_list args;
    va_start(args, format);
    vsnprintf(text, sizeof text, format, args);
    va_end(args);
    printf("AndroidJava: %s\n", text);
    fflush(stdout);
    return make(STRING, text);
}

int AttachCurrentThread(void) { return 0; }

intptr_t FindClass(const char *name) {
    if (strcmp(name, "com/unity3d/player/UnityPlayer") == 0)
        return player_class ? player_class : (player_class = make(PLAYER_CLASS, NULL));
    if (strcmp(name, "com/gameized/androidshare/AndroidJava") == 0)
        return helper_class ? helper_class : (helper_class = make(HELPER_CLASS, NULL));
    return 0;
}

int GetStaticFieldID(intptr_t clazz, const char *name, const char *sig) {
    return lookup(clazz, PLAYER_CLASS) && strcmp(name, "currentActivity") == 0 && strcmp(sig, "Landroid/app/Activity;") == 0
        ? CURRENT_ACTIVITY_ID : 0;
}

intptr_t GetStaticObjectField(intptr_t clazz, int field_id) {
    if (!lookup(clazz, PLAYER_CLASS) || field_id != CURRENT_ACTIVITY_ID) return 0;
    return activity ? activity : (activity = make(ACTIVITY, NULL));
}

int GetMethodID(intptr_t clazz, const char *name, const char *sig) {
    static const struct { const char *name, *sig; } methods[] = {
        [INIT] = { "<init>", "(Landroid/app/Activity;)V" },
        [SHARE_TO_EMAIL] = { "ShareFromByteArrayToEmail", "([BLjava/lang/String;Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;" },
        [COPY_TO_CLIPBOARD] = { "CopyByteArrayToClipboard", "([B)Ljava/lang/String;" },
        [SEND_IMAGE_TO_APP] = { "SendImageToApp", "([BILjava/lang/String;)Ljava/lang/String;" },
    };
    if (!lookup(clazz, HELPER_CLASS)) return 0;
    for (int id = INIT; id <= SEND_IMAGE_TO_APP; id++)
        if (strcmp(name, methods[id].name) == 0 && strcmp(sig, methods[id].sig) == 0) return id;
    return 0;
}

intptr_t NewObject(intptr_t clazz, int method_id, intptr_t activity_object) {
    if (!lookup(clazz, HELPER_CLASS) || method_id != INIT || !lookup(activity_object, ACTIVITY)) return 0;
    printf("AndroidJava: helper made for the current activity\n");
    fflush(stdout);
    return make(HELPER, NULL);
}

intptr_t NewGlobalRef(intptr_t object) { return lookup(object, HELPER) ? object : 0; }

intptr_t NewStringUTF(const char *bytes) { return bytes ? make(STRING, bytes) : 0; }

const char *GetStringUTFChars(intptr_t string, int is_copy) {
    struct entry *found = lookup(string, STRING);
    return found ? found->text : NULL;
}

void ReleaseStringUTFChars(intptr_t string, const char *utf) {
    struct entry *found = lookup(string, STRING);
    if (found && found->text == utf) {
        free(found->text);
        found->text = NULL;
        found->kind = RELEASED;
    }
}

/* A Java byte[] as the engine's ConvertToJNIArray lays it out: an int32 length, then the bytes. */
static intptr_t save_image(const int32_t *array, const char *target, const char *what) {
    char path[64];
    if (!array || *array < 0) return answer("error: %s: no image", target);
    snprintf(path, sizeof path, "%s.png", target);
    FILE *file = fopen(path, "wb");
    if (!file) return answer("error: %s: cannot write %s", target, path);
    fwrite(array + 1, 1, (size_t)*array, file);
    fclose(file);
    return answer("%s: sent %d bytes as %s, %s", target, (int)*array, path, what);
}

intptr_t CallObjectMethod(intptr_t object, int method_id, intptr_t a, intptr_t b, intptr_t c, intptr_t d) {
    static const char *apps[] = { "instagram", "facebook", "twitter" };
    char what[900];
    if (!lookup(object, HELPER)) return answer("error: no AndroidJava object, HandShake was not called");
    switch (method_id) {
    case SHARE_TO_EMAIL:
        snprintf(what, sizeof what, "from \"%s\", subject \"%s\", body \"%s\"", text_of(b), text_of(c), text_of(d));
        return save_image((const int32_t *)a, "email", what);
    case COPY_TO_CLIPBOARD:
        return save_image((const int32_t *)a, "clipboard", "no message");
    case SEND_IMAGE_TO_APP:
        if (b < 0 || b > 2) return answer("error: unknown app type %ld", (long)b);
        snprintf(what, sizeof what, "message \"%s\"", text_of(c));
        return save_image((const int32_t *)a, apps[b], what);
    default:
        return answer("error: unknown method id %d", method_id);
    }
}

/* ---------------------------------------------------------------- iOS */

static int handshake_done;

static void share(const char *platform, const char *subject, const char *message, const void *image, int width, int height) {
    int sent = handshake_done && image && width > 0 && height > 0;
    printf("iOSShare: %s%s%s, message \"%s\", image %dx%d\n", platform, subject ? ", subject " : "", subject ? subject : "",
           message ? message : "", width, height);
    fflush(stdout);
    if (unity_send_message) unity_send_message("iOSShare", sent ? "Completed" : "Cancelled", platform);
}

void _handshake(void) {
    handshake_done = 1;
    printf("iOSShare: handshake\n");
    fflush(stdout);
}

void _postToInstagram(const char *message, const void *image, int width, int height) { share("instagram", NULL, message, image, width, height); }
void _postToTwitter(const char *message, const void *image, int width, int height) { share("twitter", NULL, message, image, width, height); }
void _postToFacebook(const char *message, const void *image, int width, int height) { share("facebook", NULL, message, image, width, height); }
void _sendEmail(const char *subject, const char *message, const void *image, int width, int height) { share("email", subject, message, image, width, height); }
void _print(const void *image, int width, int height) { share("print", NULL, NULL, image, width, height); }
void _copy(const void *image, int width, int height) { share("copy", NULL, NULL, image, width, height); }
