/* Stand-in for the game's native cipher plug-in (libwisdes), which WSDes calls: a keyed
 * reversible cipher. Each byte is mixed with a key byte and its position, so decoding what was
 * encoded gives the text back. Sizes: *size holds the room in the output buffer on the way in and
 * the bytes written on the way out; the result is 0, or -1 when the room is too small. */
#include <string.h>

static const unsigned char KEY[] = "wisdes-stand-in-key";

static unsigned char mix(int i)
{
    return (unsigned char)(KEY[i % (int)(sizeof(KEY) - 1)] ^ (i * 31 + 7));
}

int WISEncode(const char *text, unsigned char *buf, int *size)
{
    int n = (int)strlen(text);
    if (n > *size) return -1;
    for (int i = 0; i < n; i++) buf[i] = (unsigned char)text[i] ^ mix(i);
    *size = n;
    return 0;
}

int WISDecode(const unsigned char *buf, int bufSize, unsigned char *text, int *textSize)
{
    if (bufSize > *textSize) return -1;
    for (int i = 0; i < bufSize; i++) text[i] = buf[i] ^ mix(i);
    *textSize = bufSize;
    return 0;
}
