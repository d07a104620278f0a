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
// The theme sets up its components in new markup; the stand-in's components need no setup.
window.KTComponents = {
    init: function () { }
};
(function () {
    var mode = localStorage.getItem('data-bs-theme');
    if (mode) window.KTThemeMode.setMode(mode);
    // The theme's tabs: a [data-bs-toggle=tab] link and the pane it names become active, their siblings not; nothing navigates.
    document.addEventListener('click', function (e) {
        var tab = e.target.closest && e.target.closest('[data-bs-toggle="tab"]');
        if (!tab) return;
        e.preventDefault();
        var pane = document.querySelector(tab.getAttribute('href') || tab.getAttribute('data-bs-target'));
        var nav = tab.closest('.nav');
        if (nav) nav.querySelectorAll('[data-bs-toggle="tab"]').forEach(function (t) { t.classList.toggle('active', t === tab); });
        if (pane) Array.prototype.forEach.call(pane.parentElement.children, function (p) {
            if (p.classList.contains('tab-pane')) { p.classList.toggle('active', p === pane); p.classList.toggle('show', p === pane); }
        });
    }, true);
})();
