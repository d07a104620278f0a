// Stand-in for the few JS functions of the Metronic theme that the client calls.
window.KTThemeMode = {
    setMode: function (mode) {
        var applied = mode === 'system' ? (matchMedia('(prefers-color-scheme: dark)').matches ? 'dark' : 'light') : mode;
        document.documentElement.setAttribute('data-bs-theme', applied);
        localStorage.setItem('data-bs-theme', mode);
    },
    getMode: function () {
        return document.documentElement.getAttribute('data-bs-theme') || 'light';
    }
};
window.KTUtil = {
    focus: function (id, focus) { var e = document.getElementById(id); if (e) { if (focus) e.focus(); else e.blur(); } }
};
window.KTScroll = {
    toTop: function (element) { if (element) element.scrollTop = 0; }
};
(function () {
    var mode = localStorage.getItem('data-bs-theme');
    if (mode) window.KTThemeMode.setMode(mode);
})();
