"""Stand-in for IGN (www.ign.com): video pages with og: meta tags (og:video is the media URL),
the search page (each result linked three times, as the extension takes every third link; with no
hits, no result list) and the media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('ign')
VIDEOS += [
    {'id': 'halo-launch-trailer', 'title': 'Halo Launch Trailer', 'description': 'The launch trailer of Halo.'},
    {'id': 'zelda-gameplay-demo', 'title': 'Zelda Gameplay Demo', 'description': 'Ten minutes of Zelda gameplay.'},
    {'id': 'halo-review', 'title': 'Halo Review', 'description': 'Our verdict on Halo.'},
]


def page_url(v):
    return 'http://www.ign.com/videos/2014/12/01/' + v['id']


@site('ign.com', 'www.ign.com')
def ign(req):
    if req.path.startswith('/media/'):
        return media('ign-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/search':
        links = ''.join('<li>%s</li>' % ('<a href="%s">%s</a>' % (page_url(v), escape(v['title']))) * 3
                        for v in matching(VIDEOS, req.query.get('q')))
        return reply('<html><body><a href="http://www.ign.com/videos/">Videos</a>%s</body></html>'
                     % ('<ul class="search-list">%s</ul>' % links if links else '<p>No results</p>'))
    v = next((v for v in VIDEOS if req.path.rstrip('/').endswith('/' + v['id'])), None)
    if v:
        return reply('<html><head><title>%s - IGN</title>'
                     '<meta property="og:title" content="%s"><meta property="og:description" content="%s">'
                     '<meta property="og:video" content="http://www.ign.com/media/%s.mp4"></head></html>'
                     % (escape(v['title']), escape(v['title']), escape(v['description']), v['id']))
