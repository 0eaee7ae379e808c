/* Stand-in for Windows' User32.dll, which is not on this machine: only RegisterWindowMessageA,
 * the one function the plug-in calls. A name registered for the first time gets the next id from
 * 0xC000 up; the same name, in any case, gets the same id again. */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char **names;
static unsigned int count;

unsigned int RegisterWindowMessageA(const char *name)
{
    unsigned int i;
    char **grown;

    if (name == NULL || *name == '\0')
        return 0;
    for (i = 0; i < count; i++)
        if (strcasecmp(names[i], name) == 0)
            return 0xC000 + i;
    grown = realloc(names, (count + 1) * sizeof *names);
    if (grown == NULL)
        return 0;
    names = grown;
    names[count] = strdup(name);
    if (names[count] == NULL)
        return 0;
    return 0xC000 + count++;
}
