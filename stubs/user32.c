/* Stand-in for User32.dll's RegisterWindowMessage under Mono: each distinct message name gets
 * its own id from 0xC000 up, the same id every time it is asked for again. */
#include <string.h>

#define MAX_MESSAGES 64

static char names[MAX_MESSAGES][128];
static int count = 0;

int RegisterWindowMessage(const char *name)
{
    int i;
    for (i = 0; i < count; i++)
    {
        if (strcmp(names[i], name) == 0)
        {
            return 0xC000 + i;
        }
    }
    if (count == MAX_MESSAGES)
    {
        return 0;
    }
    strncpy(names[count], name, sizeof(names[count]) - 1);
    return 0xC000 + count++;
}
