/* Stand-in for the Windows file dialog (Comdlg32.dll): GetOpenFileName and GetSaveFileName print
 * the dialog's title and take the chosen path from the next line of standard input. An empty line
 * is a cancel, and so is a file that does not exist where the flags ask for one. Input is read a
 * byte at a time, so nothing after that line is taken. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef struct {
    int structSize;
    void *dlgOwner;
    void *instance;
    const char *filter;
    char *customFilter;
    int maxCustFilter;
    int filterIndex;
    char *file;
    int maxFile;
    char *fileTitle;
    int maxFileTitle;
    const char *initialDir;
    const char *title;
    int flags;
    short fileOffset;
    short fileExtension;
    const char *defExt;
    void *custData;
    void *hook;
    const char *templateName;
    void *reservedPtr;
    int reservedInt;
    int flagsEx;
} OpenFileName;

static int ask(OpenFileName *ofn)
{
    char c;
    int n = 0;
    printf("%s\n", ofn->title ? ofn->title : "");
    fflush(stdout);
    while (read(0, &c, 1) == 1 && c != '\n') {
        if (c != '\r' && n < ofn->maxFile - 1) {
            ofn->file[n++] = c;
        }
    }
    ofn->file[n] = '\0';
    /* OFN_FILEMUSTEXIST: a name of no existing file is not taken. */
    if ((ofn->flags & 0x1000) && access(ofn->file, F_OK) != 0) {
        return 0;
    }
    return n > 0;
}

int GetOpenFileName(OpenFileName *ofn)
{
    return ask(ofn);
}

int GetSaveFileName(OpenFileName *ofn)
{
    return ask(ofn);
}
