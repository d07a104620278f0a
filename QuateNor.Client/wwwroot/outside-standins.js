// Stand-ins for the outside scripts the client talks to: the analytics tag (only its data layer; the tag's own script
// is not loaded here) and the live chat widget (a plain panel in place of the chat service).
window.dataLayer = window.dataLayer || [];
function gtag() { window.dataLayer.push(arguments); }

window.__lc = window.__lc || {};
window.__lc.asyncInit = true;
window.LiveChatWidget = {
    call: function (method) {
        var panel = document.getElementById('live-chat-standin');
        if (!panel) {
            panel = document.createElement('div');
            panel.id = 'live-chat-standin';
            panel.className = 'toast show';
            panel.style.cssText = 'position:fixed;bottom:1rem;right:1rem;z-index:1080';
            panel.textContent = 'Live chat is not available in this environment.';
            document.body.appendChild(panel);
        }
        panel.style.display = method === 'minimize' || method === 'hide' ? 'none' : 'block';
    },
    on: function () { }, once: function () { }, off: function () { }
};
