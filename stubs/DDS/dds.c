/*
 * Stand-in for the native USB licence key library DDS.dll (Library\x86\DDS.dll), which is
 * outside code that can't be had here. It is not the key library: it holds no keys, reads no
 * hardware and makes no key. Every query reports that no key is attached, so every licence
 * check of the callers (059 SMS, 057 SecurityTool) stays in force. Only the entry points that
 * those callers import are here. Built with gcc by stubs/DDS/DDS.targets; Mono maps the DLL
 * names to it with <dllmap> (059's Ixmebex.Security.DDS.dll.config, 057's app config).
 * Win32 BOOL is a 4-byte int, so bool arguments and results are int here.
 */
#include <stdlib.h>

typedef struct
{
    int nAttached;          /* keys seen on the USB bus: always 0 here */
} DDSClass;

void *CreateDDSClass(void)
{
    return calloc(1, sizeof(DDSClass));
}

void DisposeDDSClass(void *pObject)
{
    free(pObject);
}

int CallGetAttachedCount(void *pObject, int bCheckUpdate, int bForceUpdate)
{
    return pObject ? ((DDSClass *)pObject)->nAttached : 0;
}

/* Returns the array of attached key names; with no key there is no array. */
char **CallGetAttached(void *pObject, int *nAttachedCount, int bCheckUpdate, int bForceUpdate)
{
    *nAttachedCount = CallGetAttachedCount(pObject, bCheckUpdate, bForceUpdate);
    return NULL;
}

/* No key of that name is attached, so there is no info block. */
void *CallGetDk2Info(void *pObject, const char *sClientRef, int bCheckUpdate, int bForceUpdate)
{
    return NULL;
}

int CallGetDk2TimeStamp(void *pObject, const char *sClientRef)
{
    return 0;
}

/* Product queries: no key, so no products of any type. */
void *CallGetProduct(void *pObject, int pt, int *nInstance, int bCheckUpdate, int bForceUpdate)
{
    *nInstance = 0;
    return NULL;
}

void **CallGetAllProducts(void *pObject, int *productcount, int bCheckUpdate, int bForceUpdate)
{
    *productcount = 0;
    return NULL;
}

void **CallGetDongleProducts(void *pObject, int *productcount, const char *sClientRef, int bCheckUpdate, int bForceUpdate)
{
    *productcount = 0;
    return NULL;
}

void **CallGetDongleProductsEx(void *pObject, int *productcount, int *pProdTypArray, const char *sClientRef, int bCheckUpdate, int bForceUpdate)
{
    *productcount = 0;
    return NULL;
}

void **CallGetProductsByType(void *pObject, int *productcount, int pt, int bCheckUpdate, int bForceUpdate)
{
    *productcount = 0;
    return NULL;
}

void **CallGetAllProductsByType(void *pObject, int *productcount, int pt, int bCheckUpdate, int bForceUpdate)
{
    *productcount = 0;
    return NULL;
}

void **CallGetDongleProductByType(void *pObject, int *productcount, int pt, const char *sClientRef, int bCheckUpdate, int bForceUpdate)
{
    *productcount = 0;
    return NULL;
}

/* Product state: with no key a product is never activated and counts as expired. */
int CallIsProductTimeActivated(void *pObject, void *product, char *bTimeActivated, char *bActive, char *bEnabled)
{
    *bTimeActivated = 0;
    *bActive = 0;
    *bEnabled = 0;
    return 0;
}

int CallActivateProduct(void *pObject, void *product)
{
    return 0;
}

int CallHasProductExpired(void *pObject, void *product)
{
    return 1;
}

/* Remote update: there is no key to make a code for or to apply an update to. */
char *CallGenerateUpdateCode(void *pObject, const char *sClientRef)
{
    return NULL;
}

int CallApplyRemoteUpdate(void *pObject, const char *sClientRef, const char *sFileName)
{
    return 0;
}

/* Every array and string handed out comes from malloc (none, with no key). */
void CallReleaseProducts(void *pObject, void *products)
{
    free(products);
}

void CallReleaseProduct(void *pObject, void *product)
{
    free(product);
}

void CallReleaseStrings(void *pObject, void *strings)
{
    free(strings);
}

void CallReleaseString(void *pObject, void *str)
{
    free(str);
}
