/*
 * Stand-in for belnetia_WildEngineDLL.dll, the native wildcard phrase matcher that WildEngine
 * P/Invokes and that these machines cannot have. It serves the seven entry points that WildEngine
 * declares. Its dictionary is UTF-8 text, one phrase a line, "score<TAB>phrase". In a pattern the
 * byte 0x1A stands for any run of characters, so "pi" 0x1A asks for a prefix and 0x1A "yo" 0x1A
 * for text inside a phrase.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WILD_CHAR 0x1A

typedef struct
{
    int score;
    int length;
    char *text;
} Phrase;

/* A loaded dictionary, and an extraction result, which owns copies of its phrases. */
typedef struct
{
    int count;
    Phrase *phrases;
} PhraseList;

static void FreeList(PhraseList *list)
{
    for (int i = 0; i < list->count; i++)
    {
        free(list->phrases[i].text);
    }
    free(list->phrases);
    free(list);
}

static char *CopyText(const char *text, int length)
{
    char *copy = malloc(length + 1);
    memcpy(copy, text, length);
    copy[length] = '\0';
    return copy;
}

/* Reads the lines "score<TAB>phrase"; a line without a tab is skipped. No phrase gives NULL. */
static PhraseList *ParsePhrases(const char *data, size_t length)
{
    PhraseList *list = calloc(1, sizeof(PhraseList));
    size_t start = 0;
    while (start < length)
    {
        size_t end = start;
        while (end < length && data[end] != '\n')
        {
            end++;
        }
        const char *tab = memchr(data + start, '\t', end - start);
        if (tab != NULL)
        {
            const char *text = tab + 1;
            size_t textLength = data + end - text;
            if (textLength > 0 && text[textLength - 1] == '\r')
            {
                textLength--;
            }
            list->phrases = realloc(list->phrases, (list->count + 1) * sizeof(Phrase));
            Phrase *phrase = &list->phrases[list->count++];
            phrase->score = (int)strtol(data + start, NULL, 10);
            phrase->length = (int)textLength;
            phrase->text = CopyText(text, (int)textLength);
        }
        start = end + 1;
    }
    if (list->count == 0)
    {
        FreeList(list);
        return NULL;
    }
    return list;
}

static int MatchesPattern(const unsigned char *pattern, size_t patternLength, const unsigned char *text, size_t textLength)
{
    size_t p = 0, t = 0, wildAt = (size_t)-1, wildText = 0;
    while (t < textLength)
    {
        if (p < patternLength && pattern[p] == WILD_CHAR)
        {
            wildAt = p++;
            wildText = t;
        }
        else if (p < patternLength && pattern[p] == text[t])
        {
            p++;
            t++;
        }
        else if (wildAt != (size_t)-1)
        {
            /* Let the last wildcard take one more character, and try again after it. */
            p = wildAt + 1;
            t = ++wildText;
        }
        else
        {
            return 0;
        }
    }
    while (p < patternLength && pattern[p] == WILD_CHAR)
    {
        p++;
    }
    return p == patternLength;
}

void *WildThingInitialize(const char *fileName)
{
    FILE *file = fopen(fileName, "rb");
    if (file == NULL)
    {
        return NULL;
    }
    fseek(file, 0, SEEK_END);
    long length = ftell(file);
    fseek(file, 0, SEEK_SET);
    char *data = malloc(length + 1);
    size_t read = fread(data, 1, length, file);
    fclose(file);
    PhraseList *list = ParsePhrases(data, read);
    free(data);
    return list;
}

void *WildThingInitializeFromBytes(const char *data, int length)
{
    return ParsePhrases(data, length);
}

int WildThingUnInitialize(void *handleWildEngine)
{
    if (handleWildEngine == NULL)
    {
        return 0;
    }
    FreeList(handleWildEngine);
    return 1;
}

/*
 * Every phrase that the pattern matches, with a score within iScoreMin and iScoreMax where these
 * are not -1, highest score first, at most *cMaxMatches of them; the count is written back.
 */
void *WildThingExtraction(const unsigned char *pbWild, unsigned int sizeWild, unsigned int *cMaxMatches, int iScoreMin, int iScoreMax, void *handleWildEngine)
{
    PhraseList *dictionary = handleWildEngine;
    if (dictionary == NULL)
    {
        *cMaxMatches = 0;
        return NULL;
    }
    PhraseList *result = calloc(1, sizeof(PhraseList));
    result->phrases = malloc(dictionary->count * sizeof(Phrase));
    for (int i = 0; i < dictionary->count; i++)
    {
        Phrase phrase = dictionary->phrases[i];
        if ((iScoreMin != -1 && phrase.score < iScoreMin) || (iScoreMax != -1 && phrase.score > iScoreMax)
            || !MatchesPattern(pbWild, sizeWild, (const unsigned char *)phrase.text, phrase.length))
        {
            continue;
        }
        /* Insertion keeps equal scores in dictionary order. */
        int j = result->count++;
        while (j > 0 && result->phrases[j - 1].score < phrase.score)
        {
            result->phrases[j] = result->phrases[j - 1];
            j--;
        }
        result->phrases[j] = phrase;
    }
    if ((unsigned int)result->count > *cMaxMatches)
    {
        result->count = (int)*cMaxMatches;
    }
    for (int i = 0; i < result->count; i++)
    {
        result->phrases[i].text = CopyText(result->phrases[i].text, result->phrases[i].length);
    }
    *cMaxMatches = (unsigned int)result->count;
    return result;
}

void GetWildThingPhraseLengthAtIndex(void *phrases, int index, int *lenPhrase)
{
    *lenPhrase = ((PhraseList *)phrases)->phrases[index].length;
}

void GetWildThingPhraseAtIndex(void *phrases, int index, int *score, unsigned char *bytePhrase)
{
    Phrase *phrase = &((PhraseList *)phrases)->phrases[index];
    *score = phrase->score;
    memcpy(bytePhrase, phrase->text, phrase->length);
}

void WildThingExtractionDelete(void *phrases)
{
    FreeList(phrases);
}
