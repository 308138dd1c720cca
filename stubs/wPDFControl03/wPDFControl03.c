/*
 * Stand-in for the native PDF engine wPDFControl03.DLL that the wPDF wrapper calls.
 * It is a plain renderer, not that engine: it exports only the WPDF_* entry points PDFControl
 * calls on its save path, and the four user32/gdi32 calls PDFControl makes (GetDC, ReleaseDC,
 * GetDeviceCaps, DeleteEnhMetaFile); Mono maps those DLL names here through wPDF.dll.config.
 *
 * Each page holds the JPEG images handed to WPDF_DrawJPEG, as DCTDecode image XObjects scaled
 * to the rectangle given (the wrapper gives the whole page for a page canvas). Metafiles are not
 * played: WPDF_DrawMetafileEx reports that through the OnError callback and draws nothing.
 *
 * Licence: WPDF_SetLicenseKey accepts no name or key. The stand-in always works as the limited,
 * unlicensed engine and marks every page it writes with the text line "unlicensed".
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*wpdf_callback)(int pdfenv, int number, void *buffer, int bufsize);

/* callback slots, string properties and message numbers as wPDFDefines declares them */
enum { CB_STREAMOPEN = 1, CB_STREAMWRITE = 2, CB_STREAMCLOSE = 3, CB_ERROR = 4, CB_MESSAGE = 5, CB_LAST = 6 };
enum { SP_AUTHOR = 1, SP_PRODUCER = 4, SP_TITLE = 5, SP_SUBJECT = 6, SP_KEYWORDS = 7, SP_CREATOR = 8, SP_LAST = 16 };
enum { MSG_BEFOREBEGINDOC = 1, MSG_AFTERENDDOC = 2, MSG_AFTERBEGINDOC = 24, MSG_BEFOREENDDOC = 25,
       MSG_AFTERSTARTPAGE = 26, MSG_BEFOREENDPAGE = 27 };

/* fixed objects: 1 catalog, 2 page tree, 3 font of the licence mark, 4 document information */
enum { OBJ_CATALOG = 1, OBJ_PAGES = 2, OBJ_FONT = 3, OBJ_INFO = 4, OBJ_FIRSTFREE = 5 };

#define MAX_ENGINES 64

typedef struct
{
    unsigned char *data;
    size_t len, cap;
} buffer;

typedef struct
{
    int used;
    wpdf_callback cb[CB_LAST + 1];
    char *sprop[SP_LAST + 1];
    int doc_open, use_stream;
    FILE *file;
    buffer out;                    /* the PDF written so far */
    size_t *offsets;               /* file offset of each object, by number */
    int nobj, capobj;
    buffer kids;                   /* "n 0 R " of each page */
    int npages;
    int page_open, page_w, page_h, page_rot;
    buffer content;                /* content stream of the open page */
    buffer xobjects;               /* "/Imn n 0 R " of the open page */
} engine;

static engine engines[MAX_ENGINES];

static engine *get_engine(int env)
{
    if (env < 1 || env > MAX_ENGINES || !engines[env - 1].used)
        return NULL;
    return &engines[env - 1];
}

static void buf_add(buffer *b, const void *p, size_t n)
{
    if (b->len + n + 1 > b->cap)
    {
        size_t cap = b->cap ? b->cap : 4096;
        while (b->len + n + 1 > cap)
            cap *= 2;
        b->data = realloc(b->data, cap);
        b->cap = cap;
    }
    memcpy(b->data + b->len, p, n);
    b->len += n;
    b->data[b->len] = 0;
}

static void buf_printf(buffer *b, const char *fmt, ...)
{
    char tmp[512];
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(tmp, sizeof tmp, fmt, ap);
    va_end(ap);
    buf_add(b, tmp, n < (int)sizeof tmp ? (size_t)n : sizeof tmp - 1);
}

static void buf_free(buffer *b)
{
    free(b->data);
    b->data = NULL;
    b->len = b->cap = 0;
}

/* a PDF literal string: ( ) and \ escaped, bytes outside printable ASCII as octal */
static void buf_pdfstring(buffer *b, const char *s)
{
    buf_add(b, "(", 1);
    for (; *s; s++)
    {
        unsigned char c = (unsigned char)*s;
        if (c == '(' || c == ')' || c == '\\')
            buf_printf(b, "\\%c", c);
        else if (c < 32 || c > 126)
            buf_printf(b, "\\%03o", c);
        else
            buf_add(b, &c, 1);
    }
    buf_add(b, ")", 1);
}

static void notify(engine *e, int env, int slot, int number, const char *text)
{
    if (e->cb[slot])
        e->cb[slot](env, number, (void *)text, text ? (int)strlen(text) : 0);
}

static int new_obj(engine *e)
{
    if (e->nobj + 1 >= e->capobj)
    {
        e->capobj = e->capobj ? e->capobj * 2 : 64;
        e->offsets = realloc(e->offsets, e->capobj * sizeof(size_t));
    }
    e->nobj++;
    e->offsets[e->nobj] = 0;
    return e->nobj;
}

static void begin_obj(engine *e, int num)
{
    e->offsets[num] = e->out.len;
    buf_printf(&e->out, "%d 0 obj\n", num);
}

static void end_doc_buffers(engine *e)
{
    buf_free(&e->out);
    buf_free(&e->kids);
    buf_free(&e->content);
    buf_free(&e->xobjects);
    free(e->offsets);
    e->offsets = NULL;
    e->nobj = e->capobj = e->npages = 0;
    e->doc_open = e->page_open = 0;
}

int WPDF_SetLicenseKey(unsigned int Number, const char *Name, const char *Code)
{
    (void)Number;
    (void)Name;
    (void)Code;
    return 0;
}

int WPDF_Initialize(void)
{
    for (int i = 0; i < MAX_ENGINES; i++)
    {
        if (!engines[i].used)
        {
            memset(&engines[i], 0, sizeof(engine));
            engines[i].used = 1;
            return i + 1;
        }
    }
    return -1;
}

void WPDF_Finalize(int env)
{
    engine *e = get_engine(env);
    if (!e)
        return;
    if (e->file)
        fclose(e->file);
    end_doc_buffers(e);
    for (int i = 0; i <= SP_LAST; i++)
        free(e->sprop[i]);
    memset(e, 0, sizeof(engine));
}

void WPDF_SetCallback(int env, int id, wpdf_callback callback)
{
    engine *e = get_engine(env);
    if (e && id >= 1 && id <= CB_LAST)
        e->cb[id] = callback;
}

void WPDF_SetIProp(int env, int id, int value)
{
    (void)env;
    (void)id;
    (void)value;
}

void WPDF_SetSProp(int env, int id, const char *value)
{
    engine *e = get_engine(env);
    if (!e || id < 1 || id > SP_LAST)
        return;
    free(e->sprop[id]);
    e->sprop[id] = (value && *value) ? strdup(value) : NULL;
}

int WPDF_BeginDoc(int env, const char *fileName, int UseStream)
{
    engine *e = get_engine(env);
    if (!e || e->doc_open)
        return 0;
    notify(e, env, CB_MESSAGE, MSG_BEFOREBEGINDOC, NULL);
    e->use_stream = UseStream;
    if (UseStream)
        notify(e, env, CB_STREAMOPEN, 0, fileName);
    else
    {
        e->file = (fileName && *fileName) ? fopen(fileName, "wb") : NULL;
        if (!e->file)
        {
            notify(e, env, CB_ERROR, 1, "cannot create the PDF file");
            return 0;
        }
    }
    e->nobj = 0;
    while (e->nobj < OBJ_FIRSTFREE - 1)
        new_obj(e);
    buf_printf(&e->out, "%%PDF-1.4\n%%\xE2\xE3\xCF\xD3\n");
    begin_obj(e, OBJ_FONT);
    buf_printf(&e->out, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>\nendobj\n");
    e->doc_open = 1;
    notify(e, env, CB_MESSAGE, MSG_AFTERBEGINDOC, NULL);
    return 1;
}

void WPDF_StartPageEx(int env, int Width, int Height, int Rotation)
{
    engine *e = get_engine(env);
    if (!e || !e->doc_open || e->page_open)
        return;
    e->page_w = Width;
    e->page_h = Height;
    e->page_rot = Rotation;
    e->content.len = 0;
    e->xobjects.len = 0;
    e->page_open = 1;
    notify(e, env, CB_MESSAGE, MSG_AFTERSTARTPAGE, NULL);
}

/* width, height and colour components from the SOFn marker of a JPEG */
static int jpeg_size(const unsigned char *p, int len, int *w, int *h, int *comps)
{
    int i = 2;
    if (len < 4 || p[0] != 0xFF || p[1] != 0xD8)
        return 0;
    while (i + 4 <= len)
    {
        if (p[i] != 0xFF)
            return 0;
        int marker = p[i + 1];
        if (marker == 0xFF)
        {
            i++;
            continue;
        }
        if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
        {
            i += 2;
            continue;
        }
        int seglen = (p[i + 2] << 8) | p[i + 3];
        if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
        {
            if (i + 10 > len)
                return 0;
            *h = (p[i + 5] << 8) | p[i + 6];
            *w = (p[i + 7] << 8) | p[i + 8];
            *comps = p[i + 9];
            return *w > 0 && *h > 0;
        }
        i += 2 + seglen;
    }
    return 0;
}

int WPDF_DrawJPEG(int env, int x, int y, int w, int h, int jpeg_w, int jpeg_h, const unsigned char *buffer, int buflen)
{
    int width, height, comps;
    engine *e = get_engine(env);
    (void)jpeg_w;
    (void)jpeg_h;
    if (!e || !e->page_open || !buffer)
        return 0;
    if (!jpeg_size(buffer, buflen, &width, &height, &comps))
    {
        notify(e, env, CB_ERROR, 2, "the image is not a JPEG");
        return 0;
    }
    int num = new_obj(e);
    begin_obj(e, num);
    buf_printf(&e->out, "<< /Type /XObject /Subtype /Image /Width %d /Height %d /ColorSpace /%s "
               "/BitsPerComponent 8 /Filter /DCTDecode /Length %d >>\nstream\n", width, height,
               comps == 1 ? "DeviceGray" : comps == 4 ? "DeviceCMYK" : "DeviceRGB", buflen);
    buf_add(&e->out, buffer, buflen);
    buf_printf(&e->out, "\nendstream\nendobj\n");
    /* the wrapper measures y from the page top, PDF from the bottom */
    buf_printf(&e->content, "q %d 0 0 %d %d %d cm /Im%d Do Q\n", w, h, x, e->page_h - y - h, num);
    buf_printf(&e->xobjects, "/Im%d %d 0 R ", num, num);
    return num;
}

void WPDF_DrawMetafileEx(int env, void *meta, int x, int y, int w, int h, int xres, int yres)
{
    engine *e = get_engine(env);
    (void)meta; (void)x; (void)y; (void)w; (void)h; (void)xres; (void)yres;
    if (e && e->page_open)
        notify(e, env, CB_ERROR, 3, "metafiles are not drawn by this engine");
}

void WPDF_EndPage(int env)
{
    engine *e = get_engine(env);
    if (!e || !e->page_open)
        return;
    notify(e, env, CB_MESSAGE, MSG_BEFOREENDPAGE, NULL);
    /* the unlicensed engine marks every page */
    buf_printf(&e->content, "BT /F1 8 Tf 0 g 6 6 Td (unlicensed) Tj ET\n");

    int contents = new_obj(e);
    begin_obj(e, contents);
    buf_printf(&e->out, "<< /Length %zu >>\nstream\n", e->content.len);
    buf_add(&e->out, e->content.data, e->content.len);
    buf_printf(&e->out, "endstream\nendobj\n");

    int page = new_obj(e);
    begin_obj(e, page);
    buf_printf(&e->out, "<< /Type /Page /Parent %d 0 R /MediaBox [0 0 %d %d] /Rotate %d "
               "/Resources << /Font << /F1 %d 0 R >> /XObject << ", OBJ_PAGES, e->page_w, e->page_h,
               e->page_rot, OBJ_FONT);
    buf_add(&e->out, e->xobjects.data ? e->xobjects.data : (unsigned char *)"", e->xobjects.len);
    buf_printf(&e->out, ">> >> /Contents %d 0 R >>\nendobj\n", contents);

    buf_printf(&e->kids, "%d 0 R ", page);
    e->npages++;
    e->page_open = 0;
}

void WPDF_EndDoc(int env)
{
    engine *e = get_engine(env);
    if (!e || !e->doc_open)
        return;
    if (e->page_open)
        WPDF_EndPage(env);
    notify(e, env, CB_MESSAGE, MSG_BEFOREENDDOC, NULL);

    begin_obj(e, OBJ_PAGES);
    buf_printf(&e->out, "<< /Type /Pages /Kids [ ");
    buf_add(&e->out, e->kids.data ? e->kids.data : (unsigned char *)"", e->kids.len);
    buf_printf(&e->out, "] /Count %d >>\nendobj\n", e->npages);

    begin_obj(e, OBJ_CATALOG);
    buf_printf(&e->out, "<< /Type /Catalog /Pages %d 0 R >>\nendobj\n", OBJ_PAGES);

    static const struct { int id; const char *key; } info[] = {
        { SP_TITLE, "Title" }, { SP_AUTHOR, "Author" }, { SP_SUBJECT, "Subject" },
        { SP_KEYWORDS, "Keywords" }, { SP_CREATOR, "Creator" }, { SP_PRODUCER, "Producer" } };
    begin_obj(e, OBJ_INFO);
    buf_printf(&e->out, "<< ");
    for (size_t i = 0; i < sizeof info / sizeof info[0]; i++)
    {
        const char *v = e->sprop[info[i].id];
        if (info[i].id == SP_PRODUCER && !v)
            v = "wPDFControl03 stand-in (unlicensed)";
        if (v)
        {
            buf_printf(&e->out, "/%s ", info[i].key);
            buf_pdfstring(&e->out, v);
            buf_printf(&e->out, " ");
        }
    }
    buf_printf(&e->out, ">>\nendobj\n");

    size_t xref = e->out.len;
    buf_printf(&e->out, "xref\n0 %d\n0000000000 65535 f \n", e->nobj + 1);
    for (int i = 1; i <= e->nobj; i++)
        buf_printf(&e->out, "%010zu 00000 n \n", e->offsets[i]);
    buf_printf(&e->out, "trailer\n<< /Size %d /Root %d 0 R /Info %d 0 R >>\nstartxref\n%zu\n%%%%EOF\n",
               e->nobj + 1, OBJ_CATALOG, OBJ_INFO, xref);

    if (e->use_stream)
    {
        for (size_t pos = 0; pos < e->out.len; pos += 32768)
        {
            size_t n = e->out.len - pos < 32768 ? e->out.len - pos : 32768;
            if (e->cb[CB_STREAMWRITE])
                e->cb[CB_STREAMWRITE](env, 0, e->out.data + pos, (int)n);
        }
        notify(e, env, CB_STREAMCLOSE, 0, NULL);
    }
    else if (e->file)
    {
        if (fwrite(e->out.data, 1, e->out.len, e->file) != e->out.len)
            notify(e, env, CB_ERROR, 4, "cannot write the PDF file");
        fclose(e->file);
        e->file = NULL;
    }
    end_doc_buffers(e);
    notify(e, env, CB_MESSAGE, MSG_AFTERENDDOC, NULL);
}

/* user32/gdi32 calls of PDFControl: a screen device context of 96 dpi */
void *GetDC(void *hwnd)
{
    (void)hwnd;
    return (void *)(intptr_t)1;
}

void *ReleaseDC(void *hwnd, void *dc)
{
    (void)hwnd;
    (void)dc;
    return (void *)(intptr_t)1;
}

int GetDeviceCaps(void *dc, int index)
{
    (void)dc;
    return (index == 88 || index == 90) ? 96 : 0; /* LOGPIXELSX, LOGPIXELSY */
}

int DeleteEnhMetaFile(void *meta)
{
    (void)meta;
    return 1;
}
