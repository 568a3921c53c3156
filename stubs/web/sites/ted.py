"""Stand-in for TED (www.ted.com): talk pages (the title element and the player's "file"), the
search page (navigation links, then each talk linked twice, as the extension takes every second
link; per_page talks at most) and the media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('ted')
VIDEOS += [
    {'id': 'ocean_ideas', 'title': 'Big Ideas for the Ocean', 'description': 'Big Ideas for the Ocean'},
    {'id': 'school_creativity', 'title': 'Do Schools Kill Creativity', 'description': 'Do Schools Kill Creativity'},
    {'id': 'city_ideas', 'title': 'Big Ideas for Cities', 'description': 'Big Ideas for Cities'},
]


@site('ted.com', 'www.ted.com')
def ted(req):
    if req.path.startswith('/media/'):
        return media('ted-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/search':
        n = int(req.query.get('per_page') or 0)
        found = matching(VIDEOS, req.query.get('q'))
        return reply('<html><body><a href="/about">About</a><a href="/playlists">Playlists</a>%s</body></html>' % ''.join(
            '<a href="/talks/%s"><img></a><a href="/talks/%s">%s</a>' % (v['id'], v['id'], escape(v['title']))
            for v in (found[:n] if n > 0 else found)))
    v = next((v for v in VIDEOS if req.path.rstrip('/') == '/talks/' + v['id']), None)
    if v:
        return reply('<html><head><title>%s</title></head><body><script>var talk = {"file":'
                     '"http://www.ted.com/media/%s.mp4"};</script></body></html>' % (escape(v['title']), v['id']))
