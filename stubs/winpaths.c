/*
 * Stand-in for Windows' path handling, for the libraries' paths built with "\" separators.
 * MONO_IOMAP=all makes Mono 6.8 map "\" to "/" when it opens a file, but not in File.Exists,
 * File.Delete, Directory.*, nor in libgdiplus or the converter processes that mono starts. Preloaded
 * (LD_PRELOAD) into mono and inherited by its children, this library turns every "\" into "/" in the
 * path arguments of the C library calls that they make, and passes the call on unchanged.
 * Build: gcc -shared -fPIC -o winpaths.so winpaths.c -ldl
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>
#include <utime.h>

/* Copies path into buffer with "\" turned into "/"; returns path itself when it holds no "\". */
static const char *slashes(const char *path, char *buffer)
{
    if (path == NULL || strchr(path, '\\') == NULL || strlen(path) >= PATH_MAX)
        return path;
    char *out = buffer;
    for (; *path; path++)
        *out++ = *path == '\\' ? '/' : *path;
    *out = '\0';
    return buffer;
}

#define NEXT(name) static __typeof__(name) *next; if (!next) next = dlsym(RTLD_NEXT, #name)

/* A call with one path among its arguments. */
#define PATH(ret, name, params, args) \
    ret name params { char b[PATH_MAX]; NEXT(name); path = slashes(path, b); return next args; }
/* A call with two paths. */
#define PATHS(ret, name, params, args) \
    ret name params { char b1[PATH_MAX], b2[PATH_MAX]; NEXT(name); from = slashes(from, b1); to = slashes(to, b2); return next args; }

PATH(int, stat, (const char *path, struct stat *buf), (path, buf))
PATH(int, lstat, (const char *path, struct stat *buf), (path, buf))
PATH(int, stat64, (const char *path, struct stat64 *buf), (path, buf))
PATH(int, lstat64, (const char *path, struct stat64 *buf), (path, buf))
PATH(int, fstatat, (int dir, const char *path, struct stat *buf, int flags), (dir, path, buf, flags))
PATH(int, statx, (int dir, const char *path, int flags, unsigned int mask, struct statx *buf), (dir, path, flags, mask, buf))
PATH(int, access, (const char *path, int mode), (path, mode))
PATH(int, mkdir, (const char *path, mode_t mode), (path, mode))
PATH(int, rmdir, (const char *path), (path))
PATH(int, unlink, (const char *path), (path))
PATH(int, chmod, (const char *path, mode_t mode), (path, mode))
PATH(int, chdir, (const char *path), (path))
PATH(int, utime, (const char *path, const struct utimbuf *times), (path, times))
PATH(int, utimes, (const char *path, const struct timeval times[2]), (path, times))
PATH(ssize_t, readlink, (const char *path, char *buf, size_t size), (path, buf, size))
PATH(char *, realpath, (const char *path, char *resolved), (path, resolved))
PATH(DIR *, opendir, (const char *path), (path))
PATH(FILE *, fopen, (const char *path, const char *mode), (path, mode))
PATH(FILE *, fopen64, (const char *path, const char *mode), (path, mode))
PATHS(int, rename, (const char *from, const char *to), (from, to))
PATHS(int, renameat2, (int fromdir, const char *from, int todir, const char *to, unsigned int flags), (fromdir, from, todir, to, flags))
PATHS(int, link, (const char *from, const char *to), (from, to))
PATHS(int, symlink, (const char *from, const char *to), (from, to))

/* open takes its mode only with O_CREAT or O_TMPFILE. */
#define OPEN(name, params, args) \
    int name params { char b[PATH_MAX]; mode_t mode = 0; \
        if ((flags & O_CREAT) || (flags & O_TMPFILE) == O_TMPFILE) { va_list list; va_start(list, flags); mode = va_arg(list, int); va_end(list); } \
        NEXT(name); path = slashes(path, b); return next args; }
OPEN(open, (const char *path, int flags, ...), (path, flags, mode))
OPEN(open64, (const char *path, int flags, ...), (path, flags, mode))
OPEN(openat, (int dir, const char *path, int flags, ...), (dir, path, flags, mode))
