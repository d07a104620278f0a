// Stand-in for Common.Libs.Extensions.HttpClientExtensions: JSON calls to the web API that throw a
// WebApiException, carrying the server's message, on a status other than success (a RecordNotFoundException on 404,
// a CredentialsValidationException on 422).
using System.Net;
using System.Net.Http.Json;
using Common.Libs.Exceptions;

namespace Common.Libs.Extensions;

public static class HttpClientExtensions
{
    public static async Task<T?> GetModel<T>(this HttpClient http, string url)
    {
        var response = await http.GetAsync(url);
        await response.EnsureSuccess();
        return await response.Content.ReadFromJsonAsync<T>();
    }

    public static async Task<HttpResponseMessage> Post(this HttpClient http, string url)
    {
        var response = await http.PostAsync(url, null);
        await response.EnsureSuccess();
        return response;
    }

    public static async Task<HttpResponseMessage> Post<T>(this HttpClient http, string url, T model)
    {
        var response = await http.PostAsJsonAsync(url, model);
        await response.EnsureSuccess();
        return response;
    }

    public static Task<HttpResponseMessage> PostModel<T>(this HttpClient http, string url, T model) => http.Post(url, model);

    public static async Task<TResult?> PostModel<TResult, TModel>(this HttpClient http, string url, TModel model)
    {
        var response = await http.Post(url, model);
        return await response.Content.ReadFromJsonAsync<TResult>();
    }

    public static async Task<HttpResponseMessage> PutResponse<T>(this HttpClient http, string url, T model)
    {
        var response = await http.PutAsJsonAsync(url, model);
        await response.EnsureSuccess();
        return response;
    }

    public static async Task EnsureSuccess(this HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
            return;

        var message = await response.Content.ReadAsStringAsync();
        if (string.IsNullOrWhiteSpace(message))
            message = response.ReasonPhrase ?? response.StatusCode.ToString();
        throw response.StatusCode switch
        {
            HttpStatusCode.NotFound => new RecordNotFoundException(message),
            HttpStatusCode.UnprocessableEntity => new CredentialsValidationException(message),
            _ => new WebApiException(response.StatusCode, message)
        };
    }
}
