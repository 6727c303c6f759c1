/* Stand-in for the Windows audio-codec library Msacm32.dll (the ACM calls that NAudio's Mp3FileReader
   makes to decode mp3 bytes): built into Msacm32.dll.so, the file name that .NET on Linux loads for
   [DllImport("Msacm32.dll")]. There is no codec here: a conversion gives silence of the right length. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* WAVEFORMATEX, packed to 2 bytes as NAudio marshals it (18 bytes). */
#pragma pack(push, 2)
typedef struct {
    uint16_t tag, channels;
    uint32_t sampleRate, avgBytesPerSec;
    uint16_t blockAlign, bitsPerSample, extraSize;
} Format;
#pragma pack(pop)

/* ACMSTREAMHEADER as NAudio marshals it on 64-bit (128 bytes, the tail reserved for the driver). */
typedef struct {
    uint32_t cbStruct, status;
    void *user;
    uint8_t *src;
    int32_t srcLength, srcLengthUsed;
    void *srcUser;
    uint8_t *dst;
    int32_t dstLength, dstLengthUsed;
    void *dstUser;
    uint8_t reserved[64];
} Header;

typedef struct { Format src, dst; } Stream;

enum { Prepared = 0x20000, Done = 0x10000, QueryOnly = 1, NotSupported = 8, InvalidParam = 11 };

/* acmFormatSuggest: 16-bit PCM with the source's sample rate and channels. */
int acmFormatSuggest(void *driver, const Format *src, Format *dst, int dstSize, int flags)
{
    if (!src || !dst || dstSize < 16) return InvalidParam;
    Format f = { 1, src->channels, src->sampleRate, src->sampleRate * src->channels * 2u,
                 (uint16_t)(src->channels * 2), 16, 0 };
    memcpy(dst, &f, dstSize < (int)sizeof f ? (size_t)dstSize : sizeof f);
    return 0;
}

/* acmStreamOpen: a handle that remembers both formats (only PCM output can be made). */
int acmStreamOpen(Stream **handle, void *driver, const Format *src, const Format *dst,
                  void *filter, void *callback, void *instance, int flags)
{
    if (!src || !dst) return InvalidParam;
    if (dst->tag != 1 || dst->blockAlign == 0) return NotSupported;
    if (flags & QueryOnly) return 0;
    if (!handle) return InvalidParam;
    Stream *s = malloc(sizeof *s);
    memcpy(&s->src, src, 16); s->src.extraSize = 0;
    memcpy(&s->dst, dst, 16); s->dst.extraSize = 0;
    *handle = s;
    return 0;
}

/* Output bytes for a source length, by the ratio of the two formats' byte rates, whole output blocks. */
static long long DestSize(const Stream *s, long long srcBytes)
{
    if (s->src.avgBytesPerSec == 0) return 0;
    long long n = srcBytes * s->dst.avgBytesPerSec / s->src.avgBytesPerSec;
    return n - n % s->dst.blockAlign;
}

/* Samples in an MPEG audio frame starting at p, 0 if p holds no frame header. */
static int Mp3FrameSamples(const uint8_t *p, int length)
{
    if (length < 4 || p[0] != 0xFF || (p[1] & 0xE0) != 0xE0) return 0;
    int version = (p[1] >> 3) & 3, layer = (p[1] >> 1) & 3; /* version 3 = MPEG-1; layer 1 = III */
    if (version == 1 || layer == 0) return 0;
    if (layer == 3) return 384;
    return (layer == 1 && version != 3) ? 576 : 1152;
}

/* acmStreamSize: output size for a source size (flags 0), or source size for an output size. */
int acmStreamSize(Stream *s, int input, int *output, int flags)
{
    if (!s || !output) return InvalidParam;
    if ((flags & 0xF) == 0) { *output = (int)DestSize(s, input); return 0; }
    *output = s->dst.avgBytesPerSec ? (int)((long long)input * s->src.avgBytesPerSec / s->dst.avgBytesPerSec) : 0;
    return 0;
}

int acmStreamPrepareHeader(Stream *s, Header *h, int flags)
{
    if (!s || !h) return InvalidParam;
    h->status = Prepared;
    return 0;
}

/* acmStreamConvert: takes all the source and writes silence: one frame's samples for an mp3 frame,
   else the byte-rate ratio; never more than the output buffer holds. */
int acmStreamConvert(Stream *s, Header *h, int flags)
{
    if (!s || !h) return InvalidParam;
    int samples = s->src.tag == 0x55 ? Mp3FrameSamples(h->src, h->srcLength) : 0;
    long long n = samples ? (long long)samples * s->dst.blockAlign : DestSize(s, h->srcLength);
    if (n > h->dstLength) n = h->dstLength - h->dstLength % s->dst.blockAlign;
    if (n < 0) n = 0;
    memset(h->dst, 0, (size_t)n);
    h->srcLengthUsed = h->srcLength;
    h->dstLengthUsed = (int)n;
    h->status |= Done;
    return 0;
}

int acmStreamUnprepareHeader(Stream *s, Header *h, int flags)
{
    if (!s || !h) return InvalidParam;
    h->status &= ~Prepared;
    return 0;
}

int acmStreamReset(Stream *s, int flags) { return s ? 0 : InvalidParam; }

int acmStreamClose(Stream *s, int flags)
{
    if (!s) return InvalidParam;
    free(s);
    return 0;
}
