/* Stand-in for the native billing service library (libbilling_api_internal.so): answers each request_api call through
   the registered callback, computed from the request. Invoices come from initPayment's product detail; pay methods,
   coupons and history are empty unless the run's settings file (STUB_SETTINGS) lists them (billing/paymethods,
   billing/coupons, billing/history, billing/subscriptions: JSON arrays; a refund, cancel, card delete or ZIP change is done for an entry they list); billing/server=offline|maintenance makes every request fail so.
   A promotion code registers the coupon that billing/benefits lists under it (benefitId), a coupon applies when the user's
   coupons hold it; other codes are refused. billing/tv_pay=true: the account pays on the TV (else by QR).
   Every pay request (dummy, card, PayPal, QR) answers unpaid unless the run's data sets billing/pay_status; billing/pay_auth is the
   account's pay authentication in the calculation (PIN_PBP: verified on the phone). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <dlfcn.h>
#include <time.h>

typedef void (*billing_cb)(void *user_data, const char *result);
static billing_cb callback;
static void *callback_data;
static int invoices;
static char price[64] = "0", currency[16] = "", title[256] = "", product[128] = "", app[128] = "";
static char registered[8192]; /* the coupons registered by code in this run, comma-separated */

/* The value of key in the run's settings file, or "" (the caller frees). */
static char *setting(const char *key)
{
    const char *path = getenv("STUB_SETTINGS");
    FILE *f = path ? fopen(path, "r") : NULL;
    char *line = NULL, *value = NULL;
    size_t cap = 0, n = strlen(key);
    while (f && getline(&line, &cap, f) > 0)
    {
        if (strncmp(line, key, n) == 0 && line[n] == '=')
        {
            value = strdup(line + n + 1);
            value[strcspn(value, "\r\n")] = 0;
        }
    }
    if (f) fclose(f);
    free(line);
    return value ? value : strdup("");
}

/* The value of "key" in a JSON text or key of a query string, copied into out (strings unquoted). */
static void field(const char *text, const char *key, char *out, size_t size)
{
    char pattern[128];
    const char *p;
    size_t n = 0;
    out[0] = 0;
    if (!text) return;
    snprintf(pattern, sizeof pattern, "\"%s\"", key);
    p = strstr(text, pattern);
    if (p)
    {
        p = strchr(p + strlen(pattern), ':');
        if (!p) return;
        p++;
        while (*p == ' ') p++;
        if (*p == '"')
        {
            for (p++; *p && *p != '"' && n + 1 < size; p++)
            {
                /* JSON escapes: \uXXXX (ASCII) and \c */
                if (*p == '\\' && p[1] == 'u' && p[2] && p[3] && p[4] && p[5])
                {
                    char hex[5] = { p[2], p[3], p[4], p[5], 0 };
                    out[n++] = (char)strtol(hex, NULL, 16);
                    p += 5;
                }
                else if (*p == '\\' && p[1]) out[n++] = *++p;
                else out[n++] = *p;
            }
        }
        else
        {
            for (; *p && *p != ',' && *p != '}' && n + 1 < size; p++) out[n++] = *p;
            if (strcmp(out, "null") == 0) n = 0;
        }
        out[n] = 0;
        return;
    }
    snprintf(pattern, sizeof pattern, "%s=", key);
    for (p = text; (p = strstr(p, pattern)); p++)
    {
        if (p == text || p[-1] == '&')
        {
            for (p += strlen(pattern); *p && *p != '&' && n + 1 < size; p++) out[n++] = *p;
            out[n] = 0;
            return;
        }
    }
}

/* The JSON array a setting lists, [] when none; the pay methods are by default credit cards (added on the website)
   with no card registered. */
static char *listed(const char *key)
{
    char *list = setting(key), *all;
    if (list[0] != '[')
    {
        free(list);
        list = strdup(strcmp(key, "billing/paymethods") == 0 ? "[{\"payMethod\":\"GCC\",\"payProcessType\":\"2\",\"creditCardInfos\":[]}]" : "[]");
    }
    if (strcmp(key, "billing/coupons") != 0 || !registered[0] || !strrchr(list, ']')) return list;
    /* the user's coupons and those registered by code in this run */
    all = malloc(strlen(list) + strlen(registered) + 3);
    sprintf(all, "%.*s%s%s]", (int)(strrchr(list, ']') - list), list, strchr(list, '{') ? "," : "", registered);
    free(list);
    return all;
}

/* The entries of a JSON array whose key equals value (all entries when value is empty); n gets their count. */
static char *filtered(const char *array, const char *key, const char *value, int *n)
{
    char *out = calloc(strlen(array) + 3, 1), field_value[256];
    const char *p, *start = NULL;
    int depth = 0;
    *n = 0;
    strcat(out, "[");
    for (p = array; *p; p++)
    {
        if (*p == '{' && depth++ == 0) start = p;
        else if (*p == '}' && --depth == 0 && start)
        {
            char *entry = strndup(start, (size_t)(p - start + 1));
            field(entry, key, field_value, sizeof field_value);
            if (!value[0] || strcmp(field_value, value) == 0)
            {
                if ((*n)++) strcat(out, ",");
                strcat(out, entry);
            }
            free(entry);
        }
    }
    strcat(out, "]");
    return out;
}

static int count(const char *array)
{
    int n = 0, depth = 0;
    for (; *array; array++)
    {
        if (*array == '{' && depth++ == 0) n++;
        else if (*array == '}') depth--;
    }
    return n;
}

/* The discount of the coupon with this id in the coupon list (couponAmount), 0 when none. */
static double coupon_amount(const char *coupons, const char *id)
{
    char probe[160], amount[64];
    const char *p;
    if (!id[0]) return 0;
    snprintf(probe, sizeof probe, "\"couponId\":\"%s\"", id);
    p = strstr(coupons, probe);
    if (!p) return 0;
    field(p, "couponAmount", amount, sizeof amount);
    return atof(amount);
}

/* The PIN key pair (RSA, made with the machine's libcrypto on first use): the public key goes to the client, which
   sends the PIN encrypted with it; pinValidate decrypts it and compares it with the user's PIN (billing/pin, none by
   default, so every PIN is refused unless the run's data sets one). */
static void *pin_key;
static int pin_retries;

static void *crypto(const char *name)
{
    static void *lib;
    if (!lib) lib = dlopen("libcrypto.so.3", RTLD_NOW);
    return lib ? dlsym(lib, name) : NULL;
}

static void public_key(char *out, size_t size)
{
    void *(*keygen)(void *, const char *, const char *, ...) = crypto("EVP_PKEY_Q_keygen");
    int (*to_der)(void *, unsigned char **) = crypto("i2d_PUBKEY");
    int (*base64)(unsigned char *, const unsigned char *, int) = crypto("EVP_EncodeBlock");
    unsigned char *der = NULL;
    int n;
    out[0] = 0;
    if (!keygen || !to_der || !base64) return;
    if (!pin_key) pin_key = keygen(NULL, NULL, "RSA", (size_t)1024);
    n = pin_key ? to_der(pin_key, &der) : 0;
    if (n > 0 && (size_t)(n / 3 + 2) * 4 < size) base64((unsigned char *)out, der, n);
    free(der);
}

/* The PIN the client encrypted, or "" when it cannot be read. */
static void decrypt_pin(const char *encrypted, char *out, size_t size)
{
    void *(*ctx_new)(void *, void *) = crypto("EVP_PKEY_CTX_new");
    int (*init)(void *) = crypto("EVP_PKEY_decrypt_init");
    int (*padding)(void *, int) = crypto("EVP_PKEY_CTX_set_rsa_padding");
    int (*decrypt)(void *, unsigned char *, size_t *, const unsigned char *, size_t) = crypto("EVP_PKEY_decrypt");
    void (*ctx_free)(void *) = crypto("EVP_PKEY_CTX_free");
    int (*unbase64)(unsigned char *, const unsigned char *, int) = crypto("EVP_DecodeBlock");
    unsigned char cipher[1024], plain[1024];
    size_t length = sizeof plain, n = strlen(encrypted);
    int bytes;
    void *ctx;
    out[0] = 0;
    if (!pin_key || !ctx_new || !unbase64 || n == 0 || n > 1300) return;
    bytes = unbase64(cipher, (const unsigned char *)encrypted, (int)n);
    while (bytes > 0 && n > 0 && encrypted[--n] == '=') bytes--;
    ctx = ctx_new(pin_key, NULL);
    if (ctx && init(ctx) > 0 && padding(ctx, 1) > 0 && decrypt(ctx, plain, &length, cipher, (size_t)bytes) > 0 && length < size)
    {
        memcpy(out, plain, length);
        out[length] = 0;
    }
    if (ctx) ctx_free(ctx);
}

static int starts(const char *name, const char *prefix)
{
    return strncmp(name, prefix, strlen(prefix)) == 0;
}

static char *answer(const char *name, const char *info, const char *optional)
{
    char *out = malloc(65536), *server = setting("billing/server"), *status, *list, id[128];
    /* The server's state: offline (the service cannot reach it) or under maintenance (requests fail, and the
       network check reports the maintenance). */
    status = strcmp(server, "offline") == 0 ? "1111666" : strcmp(server, "maintenance") != 0 ? NULL
        : strcmp(name, "checkNetworkOnline") == 0 ? "1160004" : "1160003";
    free(server);
    if (status && strcmp(name, "getHelperVersion") != 0)
    {
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"%s\"}", status, name);
        return out;
    }
    if (starts(name, "initPayment"))
    {
        char *coupons = listed("billing/coupons"), *methods = listed("billing/paymethods");
        field(info, "productPrice", price, sizeof price);
        field(info, "productCurrencyCode", currency, sizeof currency);
        field(info, "ProductTitle", title, sizeof title);
        field(info, "productId", product, sizeof product);
        field(info, "appId", app, sizeof app);
        if (!price[0]) strcpy(price, "0");
        snprintf(out, 65536, "{\"status\":\"100000\",\"eMail\":\"\",\"initStatus\":\"\",\"isEU\":false,\"popYN\":\"N\","
            "\"productDetail\":{\"invoiceId\":\"INV%d\",\"productId\":\"%s\",\"productTitle\":\"%s\",\"productDesc\":\"\","
            "\"productType\":\"\",\"productPrice\":\"%s\",\"v_productPrice\":\"%s\",\"productCurrencyCode\":\"%s\","
            "\"currSmbl\":\"%s\",\"currSmblPst\":\"R\",\"taxAmount\":\"0\",\"v_taxAmount\":\"0\",\"taxIncludeYN\":\"Y\","
            "\"finalAmount\":\"%s\",\"v_finalAmount\":\"%s\",\"paymentInfos\":{\"couponCount\":%d,\"markingCouponId\":\"\","
            "\"couponList\":%s}},\"payMethodInfos\":%s}",
            ++invoices, product, title, price, price, currency, currency, price, price, count(coupons), coupons, methods);
        free(coupons);
        free(methods);
    }
    else if (starts(name, "requestCalc"))
    {
        char *coupons = listed("billing/coupons");
        char *auth = setting("billing/pay_auth"); /* the account's pay authentication (PIN_PBP: verified on the phone); none by default */
        double saving, total;
        field(info, "couponid", id, sizeof id);
        saving = coupon_amount(coupons, id);
        total = atof(price) - saving;
        if (total < 0) total = 0;
        snprintf(out, 65536, "{\"status\":\"100000\",\"couponSavingAmount\":\"%.2f\",\"v_couponSavingAmount\":\"%.2f\","
            "\"finalTaxAmount\":\"0\",\"v_finalTaxAmount\":\"0\",\"finalAmount\":\"%.2f\",\"v_finalAmount\":\"%.2f\","
            "\"finalSavingAmount\":\"%.2f\",\"v_finalSavingAmount\":\"%.2f\",\"isFreeTrialPeriod\":false,"
            "\"payAuthenticationType\":\"%s\",\"benefitType\":\"\",\"couponCount\":%d,\"markingCouponId\":\"%s\","
            "\"couponDetails\":%s,\"giftCardCount\":0,\"registeredGiftCards\":[]}",
            saving, saving, total, total, saving, saving,
            auth, count(coupons), id, coupons);
        free(coupons);
        free(auth);
    }
    else if (starts(name, "getUserPaymethodInfo"))
    {
        list = listed("billing/paymethods");
        snprintf(out, 65536, "{\"status\":\"100000\",\"payMethodInfos\":%s}", list);
        free(list);
    }
    else if (starts(name, "getUserBenefits"))
    {
        list = listed("billing/coupons");
        snprintf(out, 65536, "{\"status\":\"100000\",\"benefitType\":\"\",\"couponCount\":%d,\"couponDetails\":%s,"
            "\"giftCardCount\":0,\"registeredGiftCards\":[]}", count(list), list);
        free(list);
    }
    else if (starts(name, "getPurchaseHistory"))
    {
        /* The user's purchases and subscriptions, of the app asked for. */
        char *invoices_of = listed("billing/history"), *subscriptions_of = listed("billing/subscriptions"), *a, *b;
        int n, m;
        field(info, "appid", id, sizeof id);
        a = filtered(invoices_of, "appId", id, &n);
        b = filtered(subscriptions_of, "appId", id, &m);
        snprintf(out, 65536, "{\"status\":\"100000\",\"endidx\":%d,\"totalCount\":%d,\"invoiceCount\":%d,\"InvoiceDetails\":%s,"
            "\"subscriptionCount\":%d,\"SubscriptionInfo\":%s}", n + m, n + m, n, a, m, b);
        free(invoices_of);
        free(subscriptions_of);
        free(a);
        free(b);
    }
    else if (starts(name, "registerPaymethod"))
    {
        /* A card typed on the TV: declined unless the run's own data sets the answer; a registered card gets a new id. */
        static int cards;
        char zip[32];
        status = setting("billing/register_status");
        field(info, "zipCode", zip, sizeof zip);
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"Card registration failed\","
            "\"creditCardInfo\":{\"cardId\":\"N%d\",\"zipCode\":\"%s\"}}", status[0] ? status : "1160301", ++cards, zip);
        free(status);
    }
    else if (starts(name, "checkZipCodeValidation"))
    {
        /* A US ZIP code has five digits. */
        char zip[32];
        size_t k;
        field(info, "zipcode", zip, sizeof zip);
        for (k = 0; zip[k] >= '0' && zip[k] <= '9'; k++) ;
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"\"}", k == 5 && !zip[k] ? "100000" : "SB_0009");
    }
    else if (starts(name, "getSubscriptionListRelatedWithCreditCard"))
    {
        /* The titles of the user's subscriptions paid with the card asked for. */
        char *subscriptions = listed("billing/subscriptions"), *of_card, names[4096] = "", one[256];
        const char *p;
        int n;
        field(info, "cardId", id, sizeof id);
        of_card = filtered(subscriptions, "cardId", id[0] ? id : "-", &n);
        for (p = of_card; (p = strstr(p, "\"productTitle\"")) && strlen(names) + sizeof one < sizeof names; p++)
        {
            field(p, "productTitle", one, sizeof one);
            snprintf(names + strlen(names), sizeof names - strlen(names), "%s\"%s\"", names[0] ? "," : "", one);
        }
        snprintf(out, 65536, "{\"status\":\"100000\",\"subscriptionNameList\":[%s]}", names);
        free(subscriptions);
        free(of_card);
    }
    else if (starts(name, "refundPay") || starts(name, "cancelSubscription") || starts(name, "deletePaymethod")
        || starts(name, "changeUpdateZipCode"))
    {
        /* A change to the user's own purchase, subscription or card: done when the run's data lists it. */
        int sub = starts(name, "cancelSubscription"), refund = starts(name, "refundPay");
        char probe[256], end[64] = "", now[32];
        char *list = listed(sub ? "billing/subscriptions" : refund ? "billing/history" : "billing/paymethods"), *p;
        time_t t = time(NULL);
        strftime(now, sizeof now, "%Y%m%d%H%M%S", gmtime(&t));
        field(info, sub ? "cancelSubscriptionId" : refund ? "invoiceId" : "cardId", id, sizeof id);
        snprintf(probe, sizeof probe, "\"%s\":\"%s\"", sub ? "subscriptionId" : refund ? "invoiceId" : "cardId", id);
        p = id[0] ? strstr(list, probe) : NULL;
        if (p && sub) field(p, "nextPaymentTime", end, sizeof end);
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"%s\",\"cancelTime\":\"%s\",\"joinEndTime\":\"%s\"}",
            p ? "100000" : "1160003", p ? "" : "Not found", now, end);
        free(list);
    }
    else if (starts(name, "requestPay") || starts(name, "requestDummyPay"))
    {
        /* Unpaid: a failed payment unless the run's own data sets the answer. */
        status = setting("billing/pay_status");
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"Payment failed\",\"invoiceId\":\"INV%d\"}",
            status[0] ? status : "1160301", invoices);
        free(status);
    }
    else if (strstr(name, "Token"))
    {
        /* The card or account is still being authenticated on the website (001) unless the run's data says otherwise. */
        status = setting("billing/token_status");
        snprintf(out, 65536, "{\"status\":\"100000\",\"tokenStatus\":\"%s\",\"cardId\":\"\"}", status[0] ? status : "001");
        free(status);
    }
    else if (strcmp(name, "getTVPayYN") == 0)
    {
        status = setting("billing/tv_pay");
        field(optional, "lastPaymethod", id, sizeof id);
        snprintf(out, 65536, "{\"status\":\"100000\",\"isTvPay\":%s,\"lastPaymethod\":\"%s\"}", strcmp(status, "true") == 0 ? "true" : "false", id);
        free(status);
    }
    else if (starts(name, "registerBenefit") || starts(name, "applySubscriptionCoupon"))
    {
        /* A code registers the coupon billing/benefits lists under it, once; a coupon applies when the user's coupons hold it. */
        int apply = starts(name, "apply"), n = 0;
        char *coupons = listed("billing/coupons"), *codes = apply ? NULL : listed("billing/benefits"), *found, coupon[128], date[32], probe[192];
        field(info, apply ? "couponId" : "benefitId", id, sizeof id);
        found = filtered(apply ? coupons : codes, apply ? "couponId" : "benefitId", id, &n);
        field(found, "couponId", coupon, sizeof coupon);
        field(found, "actualPaymentDate", date, sizeof date);
        snprintf(probe, sizeof probe, "\"couponId\":\"%s\"", coupon);
        if (!id[0] || !n || (!apply && strstr(coupons, probe)))
            snprintf(out, 65536, "{\"status\":\"1160301\",\"resultTitle\":\"\",\"result\":\"Code not valid\"}");
        else if (apply)
            snprintf(out, 65536, "{\"status\":\"100000\",\"invoiceId\":\"INV%d\",\"actualPaymentDate\":\"%s\"}", ++invoices, date);
        else
        {
            snprintf(registered + strlen(registered), sizeof registered - strlen(registered), "%s%.*s", registered[0] ? "," : "",
                (int)(strrchr(found, ']') - found - 1), found + 1);
            free(coupons);
            coupons = listed("billing/coupons");
            snprintf(out, 65536, "{\"status\":\"100000\",\"benefitType\":\"C\",\"couponCount\":%d,\"markingCouponId\":\"%s\","
                "\"couponDetails\":%s,\"giftCardCount\":0,\"registeredGiftCards\":[]}", count(coupons), coupon, coupons);
        }
        free(coupons);
        free(codes);
        free(found);
    }
    else if (strstr(name, "AuthCode"))
    {
        /* A new code for the QR screens, valid 300 seconds. */
        static int codes;
        char *pin = setting("billing/pin");
        codes++;
        snprintf(out, 65536, "{\"status\":\"100000\",\"authCode\":\"A%04d\",\"checkoutDomain\":\"127.0.0.1\","
            "\"qrCode\":\"http://127.0.0.1/billing/A%04d\",\"deeplinkUrl\":\"http://127.0.0.1/billing/A%04d\",\"webBillingClientPayUrl\":\"http://127.0.0.1/billing/pay\","
            "\"webBillingClientPinUrl\":\"http://127.0.0.1/billing/pin\",\"timeout\":\"300\",\"maxRetryCount\":\"5\",\"isPinExist\":%s}",
            codes, codes, codes, pin[0] ? "true" : "false");
        free(pin);
    }
    else if (strstr(name, "AuthStatus"))
    {
        /* Nothing done yet on the phone (ONGOING): not paid, no PIN set. */
        status = setting("billing/auth_status");
        if (!invoices) invoices++; /* a QR payment is its own invoice */
        snprintf(out, 65536, "{\"status\":\"100000\",\"paymentStatus\":\"%s\",\"pinStatus\":\"%s\",\"invoiceId\":\"INV%d\"}",
            status[0] ? status : "ONGOING", status[0] ? status : "ONGOING", invoices);
        free(status);
    }
    else if (strcmp(name, "getPINCodePublicKey") == 0)
    {
        char key[1024];
        public_key(key, sizeof key);
        snprintf(out, 65536, "{\"status\":\"%s\",\"publicKey\":\"%s\"}", key[0] ? "100000" : "1160003", key);
    }
    else if (strcmp(name, "pinValidate") == 0)
    {
        char entered[64], encrypted[1400], *pin = setting("billing/pin");
        int same;
        field(info, "pin", encrypted, sizeof encrypted);
        decrypt_pin(encrypted, entered, sizeof entered);
        same = pin[0] && strcmp(pin, entered) == 0;
        pin_retries = same ? 0 : pin_retries + 1;
        snprintf(out, 65536, "{\"status\":\"100000\",\"isPinIdentical\":%s,\"retryCount\":\"%d\",\"maxRetryCount\":\"5\"}",
            same ? "true" : "false", pin_retries);
        free(pin);
    }
    else if (strcmp(name, "getHelperVersion") == 0)
    {
        snprintf(out, 65536, "{\"status\":\"100000\",\"result\":\"1.0\"}");
    }
    else
    {
        snprintf(out, 65536, "{\"status\":\"100000\",\"resultTitle\":\"\",\"result\":\"\"}");
    }
    return out;
}

void set_request_api_callback(billing_cb cb, void *user_data)
{
    callback = cb;
    callback_data = user_data;
}

int request_api(const char *api_name, const char *request_info, const char *optional_data, int server_type)
{
    char *result;
    fprintf(stderr, "I/BILLING_STUB: request_api %s server=%d %s\n", api_name, server_type, request_info ? request_info : "");
    if (!callback || !api_name) return 0;
    result = answer(api_name, request_info, optional_data);
    fprintf(stderr, "I/BILLING_STUB: answer %s\n", result);
    callback(callback_data, result);
    free(result);
    return 1;
}
