/*
 * Stand-in for the device template library (Template.dll), which cannot be had. It reads the
 * plainest .ixl template: text, one image a line, "Name Mask MaxSize Offset Device Type Essential",
 * numbers decimal or 0x hex, blank lines skipped. Built by gcc into libTemplate.so.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Laid out as Setting's ImageDesc. */
typedef struct
{
    char Name[1024];
    int Mask;
    int MaxSize;
    unsigned long long Offset;
    int Device;
    int Type;
    int Essential;
} ImageDesc;

static ImageDesc *images;
static int count;

static unsigned long long parse(const char *text)
{
    return strtoull(text, NULL, text[0] == '0' && (text[1] == 'x' || text[1] == 'X') ? 16 : 10);
}

void TemplateRelease(void)
{
    free(images);
    images = NULL;
    count = 0;
}

/* Returns the template's image count; 0 when it cannot be read or holds no image. */
int TemplateLoad(const char *path)
{
    char file[4096], line[2048], n[6][32];
    ImageDesc img;
    FILE *f;
    size_t i;

    TemplateRelease();
    strncpy(file, path, sizeof file - 1);
    file[sizeof file - 1] = '\0';
    for (i = 0; file[i]; i++)
        if (file[i] == '\\')
            file[i] = '/';
    f = fopen(file, "r");
    if (f == NULL)
        return 0;
    while (fgets(line, sizeof line, f))
    {
        memset(&img, 0, sizeof img);
        if (sscanf(line, "%1023s %31s %31s %31s %31s %31s %31s", img.Name, n[0], n[1], n[2], n[3], n[4], n[5]) != 7)
            continue;
        img.Mask = (int)parse(n[0]);
        img.MaxSize = (int)parse(n[1]);
        img.Offset = parse(n[2]);
        img.Device = (int)parse(n[3]);
        img.Type = (int)parse(n[4]);
        img.Essential = (int)parse(n[5]);
        images = realloc(images, (count + 1) * sizeof img);
        images[count++] = img;
    }
    fclose(f);
    return count;
}

/* Fills image number of the loaded template into img; returns 0 when there is no such image. */
int TemplateGetInfo(ImageDesc *img, int number)
{
    if (number < 0 || number >= count)
        return 0;
    *img = images[number];
    return 1;
}
