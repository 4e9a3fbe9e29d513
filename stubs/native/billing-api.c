/* Stand-in for the native billing service library (libbilling_api_internal.so): answers each request_api call through
   the registered callback, computed from the request. Invoices come from initPayment's product detail; pay methods,
   coupons and history are empty unless the run's settings file (STUB_SETTINGS) lists them (billing/paymethods,
   billing/coupons, billing/history: JSON arrays); billing/status answers every request with that status (maintenance,
   network). Every pay request (dummy, card, PayPal, QR) answers unpaid unless billing/pay_status is set. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*billing_cb)(void *user_data, const char *result);
static billing_cb callback;
static void *callback_data;
static int invoices;
static char price[64] = "0", currency[16] = "", title[256] = "", product[128] = "", app[128] = "";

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
            for (p++; *p && *p != '"' && n + 1 < size; p++) out[n++] = *p;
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

/* The JSON array a setting lists, [] when none. */
static char *listed(const char *key)
{
    char *list = setting(key), *out;
    if (list[0] == '[') return list;
    free(list);
    out = strdup("[]");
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

static int starts(const char *name, const char *prefix)
{
    return strncmp(name, prefix, strlen(prefix)) == 0;
}

static char *answer(const char *name, const char *info, const char *optional)
{
    char *out = malloc(65536), *status = setting("billing/status"), *list, id[128];
    if (status[0] && strcmp(name, "getHelperVersion") != 0)
    {
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"%s\"}", status, name);
        free(status);
        return out;
    }
    free(status);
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
            "\"productType\":\"\",\"productPrice\":\"%s\",\"v_productPrice\":\"%s %s\",\"productCurrencyCode\":\"%s\","
            "\"currSmbl\":\"%s\",\"currSmblPst\":\"R\",\"taxAmount\":\"0\",\"v_taxAmount\":\"0 %s\",\"taxIncludeYN\":\"Y\","
            "\"finalAmount\":\"%s\",\"v_finalAmount\":\"%s %s\",\"paymentInfos\":{\"couponCount\":%d,\"markingCouponId\":\"\","
            "\"couponList\":%s}},\"payMethodInfos\":%s}",
            ++invoices, product, title, price, price, currency, currency, currency, currency, price, price, currency,
            count(coupons), coupons, methods);
        free(coupons);
        free(methods);
    }
    else if (starts(name, "requestCalc"))
    {
        char *coupons = listed("billing/coupons");
        double saving, total;
        field(info, "couponid", id, sizeof id);
        saving = coupon_amount(coupons, id);
        total = atof(price) - saving;
        if (total < 0) total = 0;
        snprintf(out, 65536, "{\"status\":\"100000\",\"couponSavingAmount\":\"%.2f\",\"v_couponSavingAmount\":\"%.2f %s\","
            "\"finalTaxAmount\":\"0\",\"v_finalTaxAmount\":\"0 %s\",\"finalAmount\":\"%.2f\",\"v_finalAmount\":\"%.2f %s\","
            "\"finalSavingAmount\":\"%.2f\",\"v_finalSavingAmount\":\"%.2f %s\",\"isFreeTrialPeriod\":false,"
            "\"payAuthenticationType\":\"%s\",\"benefitType\":\"\",\"couponCount\":%d,\"markingCouponId\":\"%s\","
            "\"couponDetails\":%s,\"giftCardCount\":0,\"registeredGiftCards\":[]}",
            saving, saving, currency, currency, total, total, currency, saving, saving, currency,
            "", count(coupons), id, coupons);
        free(coupons);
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
        snprintf(out, 65536, "{\"status\":\"100000\",\"couponCount\":%d,\"couponList\":%s}", count(list), list);
        free(list);
    }
    else if (starts(name, "getPurchaseHistory"))
    {
        list = listed("billing/history");
        snprintf(out, 65536, "{\"status\":\"100000\",\"totalCount\":%d,\"invoiceDetails\":%s}", count(list), list);
        free(list);
    }
    else if (starts(name, "requestPay") || starts(name, "requestDummyPay") || strstr(name, "Token"))
    {
        /* Unpaid: a failed payment unless the run's own data sets the answer. */
        status = setting("billing/pay_status");
        snprintf(out, 65536, "{\"status\":\"%s\",\"resultTitle\":\"\",\"result\":\"Payment failed\",\"invoiceId\":\"INV%d\"}",
            status[0] ? status : "1160301", invoices);
        free(status);
    }
    else if (strcmp(name, "getTVPayYN") == 0)
    {
        field(optional, "lastPaymethod", id, sizeof id);
        snprintf(out, 65536, "{\"status\":\"100000\",\"isTvPay\":true,\"lastPaymethod\":\"%s\"}", id);
    }
    else if (strstr(name, "AuthCode"))
    {
        snprintf(out, 65536, "{\"status\":\"100000\",\"authCode\":\"A%d\",\"qrUrl\":\"http://127.0.0.1/billing/qr/A%d\","
            "\"pollingInterval\":\"5\",\"expireTime\":\"600\"}", invoices, invoices);
    }
    else if (strstr(name, "AuthStatus"))
    {
        /* Not yet approved on the other device. */
        status = setting("billing/auth_status");
        snprintf(out, 65536, "{\"status\":\"%s\",\"result\":\"waiting\"}", status[0] ? status : "1160302");
        free(status);
    }
    else if (strcmp(name, "getPINCodePublicKey") == 0)
    {
        status = setting("billing/pin_public_key");
        snprintf(out, 65536, "{\"status\":\"100000\",\"publicKey\":\"%s\",\"pinStatus\":\"%s\"}", status,
            status[0] ? "Y" : "N");
        free(status);
    }
    else if (strcmp(name, "getHelperVersion") == 0)
    {
        snprintf(out, 65536, "{\"status\":\"100000\",\"version\":\"1.0\"}");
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
