/*
 * Stand-in for the native browser, CEFWrapper.dll, and for the Windows calls that AlrarixQcef makes
 * (user32, gdi32, kernel32). It renders nothing and runs no script: it keeps the browsers, handlers,
 * error page url and cookies that AlrarixQcef hands it, and plays a page's script from a plain file.
 *
 * A url that names a local file (file:// or a path) is a page whose lines
 *     <namespace> <apiName> <json params>
 * are the API requests its script makes. Each CefExecutePendingTasks sends the next request to the
 * handler registered for that namespace and prints "<apiName> -> <answer>" on standard output.
 * REST calls, uploads and downloads are handed on to libcurl.
 * Strings cross as UTF-16; strings returned are malloc'd, for the marshaller to free.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <curl/curl.h>

typedef uint16_t wchar16;
typedef wchar16 *(*api_handler)(const wchar16 *apiName, const wchar16 *apiParams);

typedef struct
{
    int id;
    void *hwnd;
    char **requests;
    int count;
    int next;
    int busy;
    int resizes;
} browser;

typedef struct
{
    char *name;
    api_handler handler;
} handler_entry;

typedef struct
{
    char *name;
    char *value;
} cookie;

static browser *browsers;
static int browser_count, next_browser_id = 1;
static handler_entry *handlers;
static int handler_count;
static cookie *cookies;
static int cookie_count;
static char *error_page_url, *bootstrap_path, *dll_directory;

/* ---- strings ---- */

static char *to_utf8(const wchar16 *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (s == NULL)
        return strdup("");
    while (s[n])
        n++;
    out = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            out[o++] = (char)c;
        else if (c < 0x800)
        {
            out[o++] = (char)(0xC0 | c >> 6);
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out[o++] = (char)(0xE0 | c >> 12);
            out[o++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[o++] = (char)(0xF0 | c >> 18);
            out[o++] = (char)(0x80 | (c >> 12 & 0x3F));
            out[o++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = 0;
    return out;
}

static wchar16 *to_utf16(const char *s)
{
    size_t n = strlen(s), i = 0, o = 0;
    wchar16 *out = malloc((n + 1) * sizeof(wchar16));
    while (i < n)
    {
        unsigned char b = (unsigned char)s[i];
        uint32_t c;
        int extra = b >= 0xF0 ? 3 : b >= 0xE0 ? 2 : b >= 0xC0 ? 1 : 0;
        c = extra == 3 ? b & 0x07 : extra == 2 ? b & 0x0F : extra == 1 ? b & 0x1F : b;
        for (i++; extra > 0 && i < n; extra--, i++)
            c = c << 6 | ((unsigned char)s[i] & 0x3F);
        if (c >= 0x10000)
        {
            c -= 0x10000;
            out[o++] = (wchar16)(0xD800 + (c >> 10));
            out[o++] = (wchar16)(0xDC00 + (c & 0x3FF));
        }
        else
            out[o++] = (wchar16)c;
    }
    out[o] = 0;
    return out;
}

static void replace_string(char **field, const wchar16 *value)
{
    free(*field);
    *field = to_utf8(value);
}

/* Paths from Windows code use backslashes. */
static char *local_path(const wchar16 *path)
{
    char *p = to_utf8(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* ---- browsers and their pages ---- */

static browser *find_browser(int id)
{
    int i;
    for (i = 0; i < browser_count; i++)
        if (browsers[i].id == id)
            return &browsers[i];
    return NULL;
}

static browser *find_browser_by_window(void *hwnd)
{
    int i;
    for (i = 0; i < browser_count; i++)
        if (browsers[i].hwnd == hwnd)
            return &browsers[i];
    return NULL;
}

static void clear_requests(browser *b)
{
    int i;
    for (i = 0; i < b->count; i++)
        free(b->requests[i]);
    free(b->requests);
    b->requests = NULL;
    b->count = b->next = 0;
}

/* Reads the page that a local url names; any other url is a page with no requests. */
static void load_page(browser *b, const wchar16 *url)
{
    char *path = local_path(url), *file = path, *cut, line[65536];
    FILE *page;
    clear_requests(b);
    if (strncmp(file, "file://", 7) == 0)
        file += 7;
    if (strstr(file, "://") == NULL && (cut = strpbrk(file, "?#")) != NULL)
        *cut = 0;
    page = strstr(file, "://") == NULL ? fopen(file, "r") : NULL;
    if (page != NULL)
    {
        while (fgets(line, sizeof line, page) != NULL)
        {
            line[strcspn(line, "\r\n")] = 0;
            if (line[0] == 0)
                continue;
            b->requests = realloc(b->requests, (b->count + 1) * sizeof(char *));
            b->requests[b->count++] = strdup(line);
        }
        fclose(page);
    }
    free(path);
}

static void remove_browser(browser *b)
{
    clear_requests(b);
    *b = browsers[--browser_count];
}

int CreateBrowser(void *hwnd, const wchar16 *url)
{
    browser *b = find_browser_by_window(hwnd);
    char *text = to_utf8(url);
    if (b == NULL)
    {
        browsers = realloc(browsers, (browser_count + 1) * sizeof(browser));
        b = &browsers[browser_count++];
        memset(b, 0, sizeof *b);
        b->id = next_browser_id++;
        b->hwnd = hwnd;
    }
    load_page(b, url);
    printf("CreateBrowser %d %s\n", b->id, text);
    fflush(stdout);
    free(text);
    return b->id;
}

int LoadUrl(int browserId, const wchar16 *url)
{
    browser *b = find_browser(browserId);
    if (b == NULL)
        return -1;
    load_page(b, url);
    return 0;
}

int GetBrowserID(void *hwnd)
{
    browser *b = find_browser_by_window(hwnd);
    return b == NULL ? -1 : b->id;
}

void CloseBrowser(void *hwnd)
{
    browser *b = find_browser_by_window(hwnd);
    if (b != NULL)
        remove_browser(b);
}

void CloseAllBrowsers(void)
{
    while (browser_count > 0)
        remove_browser(&browsers[0]);
}

void OnResize(void *hwnd)
{
    browser *b = find_browser_by_window(hwnd);
    if (b != NULL)
        b->resizes++;
}

void RegisterAPIRequestHandler(const wchar16 *apiNameSpace, api_handler handler)
{
    char *name = to_utf8(apiNameSpace);
    int i;
    for (i = 0; i < handler_count; i++)
        if (strcmp(handlers[i].name, name) == 0)
        {
            handlers[i].handler = handler;
            free(name);
            return;
        }
    handlers = realloc(handlers, (handler_count + 1) * sizeof(handler_entry));
    handlers[handler_count].name = name;
    handlers[handler_count++].handler = handler;
}

/* Sends the next request of the oldest page that is not waiting for an answer. */
void CefExecutePendingTasks(void)
{
    int i, id;
    char *line, *space, *apiName, *params, *answer;
    api_handler handler = NULL;
    wchar16 *wideName, *wideParams, *wideAnswer;
    browser *b = NULL;

    for (i = 0; i < browser_count && b == NULL; i++)
        if (!browsers[i].busy && browsers[i].next < browsers[i].count)
            b = &browsers[i];
    if (b == NULL)
        return;

    line = strdup(b->requests[b->next++]);
    apiName = strchr(line, ' ');
    apiName = apiName == NULL ? line + strlen(line) : (*apiName = 0, apiName + 1);
    space = strchr(apiName, ' ');
    params = space == NULL ? apiName + strlen(apiName) : (*space = 0, space + 1);
    for (i = 0; i < handler_count; i++)
        if (strcmp(handlers[i].name, line) == 0)
            handler = handlers[i].handler;

    if (handler == NULL)
    {
        printf("%s -> no handler for %s\n", apiName, line);
        fflush(stdout);
        free(line);
        return;
    }

    /* The handler may open nested windows, whose pages run while this one waits. */
    id = b->id;
    b->busy = 1;
    wideName = to_utf16(apiName);
    wideParams = to_utf16(params);
    wideAnswer = handler(wideName, wideParams);
    answer = to_utf8(wideAnswer);
    b = find_browser(id);
    if (b != NULL)
        b->busy = 0;
    printf("%s -> %s\n", apiName, answer);
    fflush(stdout);
    free(answer);
    free(wideAnswer);
    free(wideName);
    free(wideParams);
    free(line);
}

/* ---- calls that are recorded and answered ---- */

int InitCEF(const wchar16 *qcefPath, const wchar16 *langCode, const wchar16 *hostApp)
{
    char *path = to_utf8(qcefPath), *lang = to_utf8(langCode), *host = to_utf8(hostApp);
    curl_global_init(CURL_GLOBAL_DEFAULT);
    printf("InitCEF %s %s %s\n", path, lang, host);
    fflush(stdout);
    free(path);
    free(lang);
    free(host);
    return 0;
}

int DeInitCEF(void)
{
    CloseAllBrowsers();
    printf("DeInitCEF\n");
    fflush(stdout);
    return 0;
}

int ExecuteJavaScript(int browserId, const wchar16 *code, const wchar16 *scriptUrl, int startLine)
{
    char *text = to_utf8(code);
    printf("ExecuteJavaScript %d %s\n", browserId, text);
    fflush(stdout);
    free(text);
    return 1;
}

int SendMessageToBrowser(int browserId, const wchar16 *messageName, const wchar16 *messageInfo)
{
    char *name = to_utf8(messageName), *info = to_utf8(messageInfo);
    printf("SendMessageToBrowser %d %s %s\n", browserId, name, info);
    fflush(stdout);
    free(name);
    free(info);
    return 1;
}

int SendMessageToAllBrowsers(const wchar16 *messageName, const wchar16 *messageInfo)
{
    char *name = to_utf8(messageName), *info = to_utf8(messageInfo);
    printf("SendMessageToAllBrowsers %d %s %s\n", browser_count, name, info);
    fflush(stdout);
    free(name);
    free(info);
    return 1;
}

void ShowDevTools(int browserID, void *hwnd)
{
    printf("ShowDevTools %d\n", browserID);
    fflush(stdout);
}

void StartJSDebugger(void)
{
    printf("StartJSDebugger\n");
    fflush(stdout);
}

void SetBootstrapPath(const wchar16 *path)
{
    replace_string(&bootstrap_path, path);
    printf("SetBootstrapPath %s\n", bootstrap_path);
    fflush(stdout);
}

wchar16 *GetErrorPageUrl(void)
{
    return to_utf16(error_page_url == NULL ? "" : error_page_url);
}

void SetErrorPageUrl(const wchar16 *url)
{
    replace_string(&error_page_url, url);
}

/* ---- cookies ---- */

static cookie *find_cookie(const char *name)
{
    int i;
    for (i = 0; i < cookie_count; i++)
        if (strcmp(cookies[i].name, name) == 0)
            return &cookies[i];
    return NULL;
}

static void set_cookie(const char *name, size_t nameLength, const char *value, size_t valueLength)
{
    char *key = strndup(name, nameLength);
    cookie *c = find_cookie(key);
    if (c == NULL)
    {
        cookies = realloc(cookies, (cookie_count + 1) * sizeof(cookie));
        c = &cookies[cookie_count++];
        c->name = key;
        c->value = NULL;
    }
    else
        free(key);
    free(c->value);
    c->value = strndup(value, valueLength);
}

wchar16 *GetCookie(const wchar16 *name)
{
    char *key = to_utf8(name);
    cookie *c = find_cookie(key);
    free(key);
    return to_utf16(c == NULL ? "" : c->value);
}

void DeleteCookie(const wchar16 *name)
{
    char *key = to_utf8(name);
    cookie *c = find_cookie(key);
    free(key);
    if (c == NULL)
        return;
    free(c->name);
    free(c->value);
    *c = cookies[--cookie_count];
}

void UpdateCookies(void)
{
    printf("UpdateCookies %d\n", cookie_count);
    fflush(stdout);
}

/* Set-Cookie headers of a response go into the store. */
static size_t on_header(char *buffer, size_t size, size_t count, void *unused)
{
    size_t length = size * count, nameLength, valueLength;
    const char *prefix = "set-cookie:", *name, *value;
    if (length > strlen(prefix) && strncasecmp(buffer, prefix, strlen(prefix)) == 0)
    {
        name = buffer + strlen(prefix);
        while (*name == ' ')
            name++;
        nameLength = strcspn(name, "=;\r\n");
        if (name[nameLength] == '=')
        {
            value = name + nameLength + 1;
            valueLength = strcspn(value, ";\r\n");
            set_cookie(name, nameLength, value, valueLength);
        }
    }
    return length;
}

/* ---- REST, upload and download, through libcurl ---- */

typedef struct
{
    char *data;
    size_t length;
} buffer;

static size_t to_buffer(char *data, size_t size, size_t count, void *target)
{
    buffer *b = target;
    b->data = realloc(b->data, b->length + size * count + 1);
    memcpy(b->data + b->length, data, size * count);
    b->length += size * count;
    b->data[b->length] = 0;
    return size * count;
}

/* Headers come one a line, "Name: value"; the store's cookies are sent along. */
static CURL *open_request(const wchar16 *url, const wchar16 *method, const wchar16 *headers, struct curl_slist **list, char **cookieLine)
{
    CURL *curl = curl_easy_init();
    char *text = to_utf8(url), *verb = to_utf8(method), *lines = to_utf8(headers), *line;
    size_t length = 1;
    int i;

    curl_easy_setopt(curl, CURLOPT_URL, text);
    if (verb[0] != 0)
        curl_easy_setopt(curl, CURLOPT_CUSTOMREQUEST, verb);
    *list = NULL;
    for (line = strtok(lines, "\r\n"); line != NULL; line = strtok(NULL, "\r\n"))
        *list = curl_slist_append(*list, line);
    curl_easy_setopt(curl, CURLOPT_HTTPHEADER, *list);

    for (i = 0; i < cookie_count; i++)
        length += strlen(cookies[i].name) + strlen(cookies[i].value) + 3;
    *cookieLine = calloc(length, 1);
    for (i = 0; i < cookie_count; i++)
        sprintf(*cookieLine + strlen(*cookieLine), "%s%s=%s", i ? "; " : "", cookies[i].name, cookies[i].value);
    if (cookie_count > 0)
        curl_easy_setopt(curl, CURLOPT_COOKIE, *cookieLine);
    curl_easy_setopt(curl, CURLOPT_HEADERFUNCTION, on_header);
    curl_easy_setopt(curl, CURLOPT_FOLLOWLOCATION, 1L);

    free(text);
    free(verb);
    free(lines);
    return curl;
}

/* Performs the request; answers the HTTP status, or 0 when the request failed. */
static long perform(CURL *curl, struct curl_slist *list, char *cookieLine)
{
    long status = 0;
    CURLcode result = curl_easy_perform(curl);
    if (result == CURLE_OK)
        curl_easy_getinfo(curl, CURLINFO_RESPONSE_CODE, &status);
    else
        fprintf(stderr, "request failed: %s\n", curl_easy_strerror(result));
    curl_slist_free_all(list);
    curl_easy_cleanup(curl);
    free(cookieLine);
    return status;
}

/* Answers the response's body; empty when the request failed. */
wchar16 *ExecuteRestRequest(const wchar16 *url, const wchar16 *method, const wchar16 *headers, const wchar16 *body)
{
    struct curl_slist *list;
    char *cookieLine, *content = to_utf8(body);
    buffer response = { calloc(1, 1), 0 };
    wchar16 *answer;
    CURL *curl = open_request(url, method, headers, &list, &cookieLine);

    if (content[0] != 0)
        curl_easy_setopt(curl, CURLOPT_POSTFIELDS, content);
    curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, to_buffer);
    curl_easy_setopt(curl, CURLOPT_WRITEDATA, &response);
    answer = to_utf16(perform(curl, list, cookieLine) == 0 ? "" : response.data);
    free(response.data);
    free(content);
    return answer;
}

/* Sends the file as the request's body; answers URS_SUCCESS (1) or URS_FAILED (4). */
int UploadFile(const wchar16 *filePath, const wchar16 *url, const wchar16 *method, const wchar16 *headers)
{
    struct curl_slist *list;
    char *cookieLine, *path = local_path(filePath);
    buffer content = { calloc(1, 1), 0 }, response = { calloc(1, 1), 0 };
    char chunk[65536];
    size_t read;
    long status = 0;
    FILE *file = fopen(path, "rb");
    CURL *curl;

    free(path);
    if (file == NULL)
        return 4;
    while ((read = fread(chunk, 1, sizeof chunk, file)) > 0)
        to_buffer(chunk, 1, read, &content);
    fclose(file);

    curl = open_request(url, method, headers, &list, &cookieLine);
    curl_easy_setopt(curl, CURLOPT_POSTFIELDS, content.data);
    curl_easy_setopt(curl, CURLOPT_POSTFIELDSIZE, (long)content.length);
    curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, to_buffer);
    curl_easy_setopt(curl, CURLOPT_WRITEDATA, &response);
    status = perform(curl, list, cookieLine);
    free(content.data);
    free(response.data);
    return status >= 200 && status < 300 ? 1 : 4;
}

/* Writes the response's body to filePath; answers that path, or empty when the download failed. */
wchar16 *DownloadFile(const wchar16 *url, const wchar16 *headers, const wchar16 *filePath)
{
    struct curl_slist *list;
    char *cookieLine, *path = local_path(filePath);
    long status;
    wchar16 *answer;
    FILE *file = fopen(path, "wb");
    CURL *curl;

    if (file == NULL)
    {
        free(path);
        return to_utf16("");
    }
    curl = open_request(url, NULL, headers, &list, &cookieLine);
    curl_easy_setopt(curl, CURLOPT_WRITEDATA, file);
    status = perform(curl, list, cookieLine);
    fclose(file);
    if (status >= 200 && status < 300)
        answer = to_utf16(path);
    else
    {
        remove(path);
        answer = to_utf16("");
    }
    free(path);
    return answer;
}

/* ---- Windows: kernel32, user32, gdi32 ---- */

int SetDllDirectory(const char *path)
{
    free(dll_directory);
    dll_directory = strdup(path == NULL ? "" : path);
    return 1;
}

void *GetDesktopWindow(void)
{
    return (void *)1;
}

void *GetDC(void *windowHandle)
{
    return (void *)1;
}

void *ReleaseDC(void *windowHandle, void *hDC)
{
    return (void *)1;
}

/* LOGPIXELSX (88) and LOGPIXELSY (90): a 96 dpi display, 100% scale. */
int GetDeviceCaps(void *display, int index)
{
    return index == 88 || index == 90 ? 96 : 0;
}
