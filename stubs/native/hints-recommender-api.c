/* Native stand-in for the device's hints predictor (libhints-recommender-api.so): prediction answers the
   JSON that the run's device values (the STUB_SETTINGS file, one key=value a line) hold under
   "hints/prediction/<asr>", in memory the caller frees (malloc), or a null pointer when there is none;
   no model is run. releaseVoiceHint is written to the log. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

char *prediction(const char *asr, const char *vocab_file, const char *model_file, const char *hints_file, const char *conf_file)
{
    const char *file = getenv("STUB_SETTINGS");
    char key[1024];
    char line[8192];
    char *answer = NULL;
    FILE *f;
    fprintf(stderr, "I/HINTS: prediction %s\n", asr ? asr : "");
    fflush(stderr);
    if (asr == NULL || file == NULL || (f = fopen(file, "r")) == NULL) return NULL;
    snprintf(key, sizeof key, "hints/prediction/%s=", asr);
    while (fgets(line, sizeof line, f) != NULL)
    {
        if (strncmp(line, key, strlen(key)) != 0) continue;
        line[strcspn(line, "\r\n")] = 0;
        free(answer);
        answer = strdup(line + strlen(key));
    }
    fclose(f);
    return answer;
}

void releaseVoiceHint(void)
{
    fprintf(stderr, "I/HINTS: release\n");
    fflush(stderr);
}
