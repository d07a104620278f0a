/*
 * Renders a script element that starts the live-chat widget with the current user's name and
 * username, plus a noscript fallback link. OnInitializedAsync awaits the user's sidebar info from
 * TenantState and stores both values. The script body is emitted only on a render where at least
 * one of those values is set. Until then the script element is rendered empty.
 */
using System.Text.Json;
using Metronic.Components.Containers;
using Metronic.Components.Typography;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Account;

namespace QuateNor.Client.Widgets.Chat
{
    public class LiveChat : ApplicationComponent
    {
        private string Username { get; set; }
        private string Name { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "script");
            builder.AddAttribute(1, "suppress-error", "BL9992");
            // If both values are still null, for example on a render before initialization
            // finishes, the element is emitted with no body.
            if (Name != null || Username != null)
            {
                builder.AddContent(2, GetLiveChatScript());
            }
            builder.CloseElement();
            builder.AddMarkupContent(3, "<noscript suppress-error=\"BL9992\"><a href=\"https://www.livechat.com/chat-with/0000000/\" rel=\"nofollow\"> Chat with us </a>, powered by <a href=\"https://www.livechat.com/?welcome\" rel=\"noopener nofollow\" target=\"_blank \">LiveChat</a></noscript>");
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Setting these values is what makes the next render include the script body, because
            // BuildRenderTree checks them.
            UserSidebarDto info = await TenantState.UserSidebarInfo;
            Name = info.Name;
            Username = info.Username;
        }

        /// <summary>
        /// Each placeholder is replaced with the JSON serialization of its value, so it becomes a
        /// quoted JavaScript string literal with quotes and backslashes escaped. A null value
        /// becomes an empty string, so Maria becomes "Maria". The script picks group 8 when the
        /// stored ApplicationCulture is el-GR, and 9 otherwise. Its stub queues on/once/off/call
        /// until the loaded script sets _h, and get throws before that. The stub appends the async
        /// tracking script unless asyncInit is set, and it keeps any existing LiveChatWidget
        /// instead of replacing it.
        /// </summary>
        private MarkupString GetLiveChatScript()
        {
            return new MarkupString(@"window.__lc = window.__lc || {};
                    window.__lc.license = 0000000,
                        window.__lc.group = ""el-GR"" == window.localStorage['ApplicationCulture'] ? 8 : 9,
                        window.__lc.visitor = {
                            name: [NAME],
                            email: [USERNAME]
                        },
                        (function (n, t, c) {
                            function i(n) {
                                return e._h ? e._h.apply(null, n) : e._q.push(n)
                            }
                            var e = {
                                _q: [],
                                _h: null,
                                _v: ""2.0"",
                                on: function () {
                                    i([""on"", c.call(arguments)])
                                },
                                once: function () {
                                    i([""once"", c.call(arguments)])
                                },
                                off: function () {
                                    i([""off"", c.call(arguments)])
                                },
                                get: function () {
                                    if (!e._h) throw new Error(""[LiveChatWidget] You can't use getters before load."");
                                    return i([""get"", c.call(arguments)])
                                },
                                call: function () {
                                    i([""call"", c.call(arguments)])
                                },
                                init: function () {
                                    var n = t.createElement(""script"");
                                    n.async = !0, n.type = ""text/javascript"", n.src = ""https://cdn.livechatinc.com/tracking.js"", t.head.appendChild(n)
                                }
                            };
                            !n.__lc.asyncInit && e.init(), n.LiveChatWidget = n.LiveChatWidget || e
                        }(window, document, [].slice))".Replace("[NAME]", JsonSerializer.Serialize(Name ?? string.Empty)).Replace("[USERNAME]", JsonSerializer.Serialize(Username ?? string.Empty)));
        }
    }
}
