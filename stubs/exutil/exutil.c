/* Stand-in for the maker's native compression library exutil.dll: .paq packages made with zlib. */
#define _GNU_SOURCE
#include <dirent.h>
#include <fnmatch.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <zlib.h>

/* .paq layout, little-endian: "PAQZ", u32 file count; per file: u16 name length, name (UTF-8),
   u32 size, u32 packed size, zlib stream. Functions return 1 on success, a negative code on failure. */
#define CHUNK 16384
typedef void (*ComprProgress)(int cnt);
static ComprProgress progress;
static long done;	/* unpacked bytes handled in the current call, reported to progress */

void SetPtrComprProgress(ComprProgress f) { progress = f; }

static char *unixpath(const char *p)
{
	char *s = strdup(p), *c;
	for (c = s; *c; c++) if (*c == '\\') *c = '/';
	return s;
}

static void put(FILE *f, unsigned v, int n) { while (n--) { fputc(v & 0xff, f); v >>= 8; } }

static unsigned get(FILE *f, int n, int *eof)
{
	unsigned v = 0; int i, c;
	for (i = 0; i < n; i++) { if ((c = fgetc(f)) == EOF) *eof = 1; v |= (unsigned)(c & 0xff) << (8 * i); }
	return v;
}

/* Deflates (pack) or inflates len bytes of in into out; returns the bytes written or -1. */
static long pump(FILE *in, FILE *out, long len, int pack, int level, int prog)
{
	unsigned char ib[CHUNK], ob[CHUNK];
	z_stream z; long outn = 0; size_t n; int ret, flush;
	memset(&z, 0, sizeof z);
	if ((pack ? deflateInit(&z, level) : inflateInit(&z)) != Z_OK) return -1;
	do {
		z.avail_in = fread(ib, 1, len < CHUNK ? len : CHUNK, in);
		z.next_in = ib; len -= z.avail_in;
		if (z.avail_in == 0 && len > 0) { ret = Z_ERRNO; break; }
		flush = len == 0 ? Z_FINISH : Z_NO_FLUSH;
		if (pack) done += z.avail_in;
		do {
			z.next_out = ob; z.avail_out = CHUNK;
			ret = pack ? deflate(&z, flush) : inflate(&z, Z_NO_FLUSH);
			if (ret == Z_STREAM_ERROR || ret == Z_NEED_DICT || ret == Z_DATA_ERROR || ret == Z_MEM_ERROR) goto end;
			n = CHUNK - z.avail_out;
			if (fwrite(ob, 1, n, out) != n) { ret = Z_ERRNO; goto end; }
			outn += n;
			if (!pack) done += n;
		} while (z.avail_out == 0);
		if (prog && progress && done > 0) progress((int)done);
	} while (len > 0);
end:
	if (pack) deflateEnd(&z); else inflateEnd(&z);
	return ret == Z_STREAM_END ? outn : -1;
}

/* Packs the files of src_dir matching fname_templ (wildcards allowed) into dstfname. */
int CompressFromDirPaq(const char *src_dir, const char *fname_templ, const char *dstfname, int level, int getProgress)
{
	char *dir = unixpath(src_dir), *dst = unixpath(dstfname), path[4096];
	DIR *d = opendir(dir); FILE *out = NULL, *in; struct dirent *e; struct stat st, dst_st;
	unsigned cnt = 0; long pos, n; int ret = -1;
	if (level < 0 || level > 9) level = Z_DEFAULT_COMPRESSION;
	done = 0;
	if (!d || !(out = fopen(dst, "wb"))) goto end;
	fstat(fileno(out), &dst_st);
	fwrite("PAQZ", 1, 4, out); put(out, 0, 4);
	while ((e = readdir(d))) {
		snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
		if (stat(path, &st) || !S_ISREG(st.st_mode) || st.st_ino == dst_st.st_ino || fnmatch(fname_templ, e->d_name, FNM_CASEFOLD)) continue;
		if (!(in = fopen(path, "rb"))) { ret = -1; goto end; }
		put(out, strlen(e->d_name), 2); fputs(e->d_name, out); put(out, st.st_size, 4);
		pos = ftell(out); put(out, 0, 4);
		n = pump(in, out, st.st_size, 1, level, getProgress);
		fclose(in);
		if (n < 0) { ret = -3; goto end; }
		fseek(out, pos, SEEK_SET); put(out, n, 4); fseek(out, 0, SEEK_END); cnt++;
	}
	fseek(out, 4, SEEK_SET); put(out, cnt, 4);
	ret = cnt ? 1 : -4;	/* no file matched */
end:
	if (d) closedir(d);
	if (out && fclose(out) && ret == 1) ret = -2;
	if (out && ret != 1) remove(dst);
	free(dir); free(dst);
	return ret;
}

/* Reads the package; with a dst_dir unpacks the files there, else only sums their sizes. */
static int unpack(const char *archfname, const char *dst_dir, int prog, long *total)
{
	char *arch = unixpath(archfname), *dir = dst_dir ? unixpath(dst_dir) : NULL, name[256], path[4096], magic[4];
	FILE *in = fopen(arch, "rb"), *out; unsigned cnt = 1, i = 0, len, size, packed; int eof = 0, ret = -1; long n;
	done = 0; *total = 0;
	if (!in || fread(magic, 1, 4, in) != 4 || memcmp(magic, "PAQZ", 4)) goto end;
	if (dir) mkdir(dir, 0777);
	for (cnt = get(in, 4, &eof); i < cnt && !eof; i++) {
		len = get(in, 2, &eof);
		if (len == 0 || len >= sizeof name || fread(name, 1, len, in) != len) break;
		name[len] = 0; size = get(in, 4, &eof); packed = get(in, 4, &eof);
		if (eof || strchr(name, '/') || !strcmp(name, "..")) break;
		*total += size;
		if (!dir) { if (fseek(in, packed, SEEK_CUR)) break; continue; }
		snprintf(path, sizeof path, "%s/%s", dir, name);
		if (!(out = fopen(path, "wb"))) { ret = -2; goto end; }
		n = pump(in, out, packed, 0, 0, prog);
		if (fclose(out) || n != (long)size) { remove(path); ret = -3; goto end; }
	}
	ret = i == cnt && !eof ? 1 : -3;
end:
	if (in) fclose(in);
	free(arch); free(dir);
	return ret;
}

int DecompressToDirPaq(const char *archfname, const char *dst_dir, int getProgress)
{
	long total;
	return unpack(archfname, dst_dir, getProgress, &total);
}

/* The unpacked total size of a package, -1 if it can't be read. */
int GetSzToUncomprPaq(const char *fname)
{
	long total;
	return unpack(fname, NULL, 0, &total) == 1 ? (int)total : -1;
}
