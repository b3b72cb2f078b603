/* Stand-in for Windows' WinINet, which this machine lacks: InternetSetOption only.
 * For INTERNET_OPTION_PER_CONNECTION_OPTION it writes the LAN connection's settings that the
 * option list gives to internet-settings.txt in the working directory, one line per option. */
#include <errno.h>
#include <stdio.h>

#define INTERNET_OPTION_PER_CONNECTION_OPTION 75
#define ERROR_INVALID_PARAMETER 87

typedef struct {
    int option;
    union { int number; const char *string; } value;
} option_t;

typedef struct {
    int size;
    const char *connection;
    int count;
    int error;
    option_t *options;
} option_list_t;

int InternetSetOption(void *internet, int option, void *buffer, int length)
{
    option_list_t *list = buffer;
    FILE *settings;
    if (option != INTERNET_OPTION_PER_CONNECTION_OPTION || list == NULL
        || (settings = fopen("internet-settings.txt", "w")) == NULL) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    for (int i = 0; i < list->count; i++) {
        option_t *o = &list->options[i];
        if (o->option == 1)
            fprintf(settings, "flags=%d\n", o->value.number);
        else if (o->option == 2)
            fprintf(settings, "proxy_server=%s\n", o->value.string);
        else if (o->option == 3)
            fprintf(settings, "proxy_bypass=%s\n", o->value.string);
    }
    fclose(settings);
    return 1;
}
