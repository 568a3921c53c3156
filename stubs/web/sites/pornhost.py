"""Stand-in for Pornhost (www.pornhost.com): video pages (the video-title heading and the
player's file), the search page and the media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('pornhost')
VIDEOS += [
    {'id': '12345', 'title': 'Beach Volleyball Match', 'description': 'Beach Volleyball Match'},
    {'id': '12346', 'title': 'Sunset Yoga Session', 'description': 'Sunset Yoga Session'},
    {'id': '12347', 'title': 'Beach Party Night', 'description': 'Beach Party Night'},
]


@site('pornhost.com', 'www.pornhost.com')
def pornhost(req):
    if req.path.startswith('/media/'):
        return media('pornhost-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/search.html':
        return reply('<html><body>%s</body></html>' % ''.join(
            '<a target="_top" href="/%s">%s</a>' % (v['id'], escape(v['title']))
            for v in matching(VIDEOS, req.query.get('search'))))
    v = next((v for v in VIDEOS if req.path.strip('/') == v['id']), None)
    if v:
        return reply('<html><body><h1 class="video-title">%s</h1><script>jwplayer("p").setup({ file: '
                     '"http://www.pornhost.com/media/%s.mp4" });</script></body></html>' % (escape(v['title']), v['id']))
